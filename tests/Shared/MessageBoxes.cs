using System.Linq;
using System.Windows.Forms;

namespace Valmetix.Tests
{
    static class MessageBoxes
    {
        /// <summary>Runs call, answers the message box it shows with the given button and returns
        /// the box's caption (null when none was shown).</summary>
        public static string Answer(DialogResult answer, System.Action call, Form owner = null)
        {
            string caption = null;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != owner);
                    if (box == null) return;
                    caption = box.Text;
                    box.DialogResult = answer;
                    box.Close();
                };
                timer.Start();
                call();
            }
            return caption;
        }
    }
}
