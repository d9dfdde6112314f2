using System;
using UnityEngine;

namespace Game.SlotGame.Server.Exceptions
{
    public class SlotExceptionHandler
    {
        public static void Handle(Exception ex, string type, string route, bool isReport = false)
        {
            string msg = string.Empty;
            if (ex != null)
            {
                msg = route + " ************ " + type + " ********* " + ex.Message + " ******** " + ex.StackTrace;
            }
            else
            {
                msg = route + " ************ " + type;
            }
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
            APIOperationData aPIOperationData = new APIOperationData("dummy", msg, Operations.OP_REPORT_SERVER);
            EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, aPIOperationData);
        }

        private static void ShowServerErrorPopUp(string msg)
        {
            APIOperationData aPIOperationData = new APIOperationData("dummy", msg, Operations.OP_SERVER_ERROR);
            EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, aPIOperationData);
        }
    }
}
