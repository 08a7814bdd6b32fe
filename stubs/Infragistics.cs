// Stand-in for Infragistics.Win.Misc.UltraGroupBox from the commercial Infragistics controls, which can't be
// had here: a plain GroupBox.
namespace Infragistics.Win.Misc
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
