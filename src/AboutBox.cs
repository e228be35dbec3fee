using System;
using System.Windows.Forms;
using IRSTConfig.Resources;

namespace IRSTConfig
{
    /// <summary>
    /// The About box. Close and the close box only hide it, since the context shows it again.
    /// </summary>
    internal partial class AboutBox : Form
    {
        private bool _closeForGood;

        public AboutBox()
        {
            InitializeComponent();

            Text = ApplicationResources.About;
            labelTitle.Text = ApplicationResources.AboutTitle;
            pictureBoxAbout.Image = Properties.Resources.about;
            labelVersion.Text = ApplicationResources.VersionNumber;
            labelCopyright.Text = Utility.CopyRight;
            buttonClose.Text = ApplicationResources.ButtonCloseText;
        }

        /// <summary>
        /// Closes the box for good.
        /// </summary>
        internal void CloseForm()
        {
            _closeForGood = true;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!_closeForGood && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Hide();
        }
    }
}
