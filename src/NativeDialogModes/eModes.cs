/*
 * Declares a serializable enum holding two dialog mode values.
 */
using System;

namespace NativeDialogModes
{
	[Serializable]
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	}	
}
