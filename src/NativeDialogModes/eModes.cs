namespace NativeDialogModes
{

	/// <summary>
	/// How the native share dialog opens: web view or app switch.
	/// </summary>
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG

	} // end of eModes
	

} // end of NativeDialogModes
