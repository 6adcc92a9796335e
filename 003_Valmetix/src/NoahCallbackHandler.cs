using System.Windows.Forms;
using Valmetix.DataHandler.Noah.Properties;
using Himsa.Noah.Modules;

namespace Valmetix
{
    /// <summary>
    ///     The callback handler which receives synchronous callback from the NOAH client.
    /// </summary>
    public class NoahCallbackHandler : ICallbackHandler
    {
        /// <summary>
        ///     Can be switch to the next patient.
        /// </summary>
        /// <returns>Is the switching can be made.</returns>
        public bool CanSwitchPatient()
        {
            // The default button is No, so pressing Enter keeps the current patient.
            // ServiceNotification shows the box even when this module's window is not active.
            if (MessageBox.Show(Resources.SwitchCurrentPatientQuestion, Resources.DialogWindow_TitleMessageFromNoah,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
                                MessageBoxOptions.ServiceNotification, false) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Can be NOAH client disconnected to NOAH.
        ///     If the result is true the NOAH client will close down itself.
        /// </summary>
        /// <returns>Accepts to disconnect or not.</returns>
        public bool AcceptToDisconnect()
        {
            // Answering Yes lets the NOAH client shut itself down. No is the default, so the
            // module stays connected unless the user chooses otherwise.
            if (MessageBox.Show(Resources.DisconnectModuleAndExit, Resources.DialogWindow_TitleMessageFromNoah, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.ServiceNotification, false)
                == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }
    }
}
