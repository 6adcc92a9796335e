/*
 * Static slots hold the message-box and patient-browser implementations; LocalDataHandler checks
 * them for null and skips the dialog when unset.
 */
namespace Valmetix.DialogInterfaces {
    public class UIDialogs {
        public static IPatDialog patDialog;
        public static IMessageBox messageBox;
    }

    public interface IMessageBox {
        void Show(string messageText, string captionText = null);
    }

    public interface IPatDialog {
        bool ShowPatientBrowserUI(Valmetix.LocalDataStorage.LocalDataHandler handler);
    }
}
