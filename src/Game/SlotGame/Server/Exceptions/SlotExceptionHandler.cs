/*
 * Sends an error text, built from an exception or given as a plain message, to the rest of the
 * game as a queued API operation: a silent server report when isReport is true, otherwise a
 * server-error popup. Both Handle overloads end in one of two private helpers. Each helper wraps
 * the text in APIOperationData and queues APIOperations.InvokeOperation on
 * EventProcessor.instance.
 */
using System;
using UnityEngine;

namespace Game.SlotGame.Server.Exceptions
{
    public class SlotExceptionHandler
    {
        public static void Handle(Exception ex, string source, string detail, bool isReport = false)
        {
            string msg = string.Empty;
            // With an exception, the text is detail, source, message and stack trace joined by
            // star separators. Without one, it is only detail and source.
            if (ex != null)
            {
                msg = detail + " ************ " + source + " ********* " + ex.Message + " ******** " + ex.StackTrace;
            }
            else
            {
                msg = detail + " ************ " + source;
            }
            // isReport defaults to false, so callers that omit it get the popup and not the
            // report.
            if (isReport)
                ReportServer(msg);
            else
            {
                ShowServerErrorPopUp(msg);
            }
        }

        public static void Handle(string msg, bool isReport = false)
        {
            if (!isReport)
                ShowServerErrorPopUp(msg);
            else
            {
                ReportServer(msg);
            }
        }

        private static void ReportServer(string msg)
        {
            // The two helpers differ only in the operation constant passed. The text always
            // travels as the second constructor argument.
            APIOperationData op = new APIOperationData("dummy", msg, Operations.OP_REPORT_SERVER);
            EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
        }

        private static void ShowServerErrorPopUp(string msg)
        {
            APIOperationData op = new APIOperationData("dummy", msg, Operations.OP_SERVER_ERROR);
            EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
        }
    }
}
