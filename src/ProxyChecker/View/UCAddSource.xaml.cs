/*
 * A dialog that collects a source link and a regular expression, rejects the input if either is
 * blank, and otherwise passes both, trimmed, to the parser supplied by the caller. Add closes the
 * dialog with a true result and Cancel with a false one.
 */
using ProxyChecker.Models.parser;
using ProxyChecker.Properties;
using System;
using System.Windows;

namespace ProxyChecker.View
{
    public partial class UCAddSource : MahApps.Metro.Controls.MetroWindow
    {
        private readonly IParserData _parser;

        public UCAddSource(IParserData parser)
        {
            InitializeComponent();
            _parser = parser;
            tbRegEx.Text = @"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}:\d{1,5}\b";
        }

        private void btnAddSource_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(tbSourceLink.Text) || string.IsNullOrWhiteSpace(tbRegEx.Text))
            {
                MessageBox.Show(Properties.Resources.strError, Properties.Resources.addSourceError, MessageBoxButton.OKCancel, MessageBoxImage.Error);
                return;
            }

            _parser.AddSource(tbSourceLink.Text.Trim(), tbRegEx.Text.Trim());
            // When the window is opened with ShowDialog, setting DialogResult closes it and
            // returns this value to the caller.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = false;
        }
    }
}
