using System.Linq;
using System.Windows;
using CalnoVel.ViewModels;
using Newtonsoft.Json;

namespace CalnoVel.Views
{
    /// <summary>
    ///     Interaction logic for InternationalDialIns.xaml
    /// </summary>
    public partial class InternationalDialIns
    {
        public InternationalDialIns()
        {
            InitializeComponent();
        }

        public InternationalDialInsViewModel ViewModel
        {
            // Null when DataContext is not this view model; Save then throws on DialInNumbers
            // access.
            get { return DataContext as InternationalDialInsViewModel; }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Only ticked entries are stored, so with none ticked the JSON is an empty array
            // rather than null.
            Globals.ThisAddIn.DialInInfoJson = JsonConvert.SerializeObject(
                ViewModel.DialInNumbers.Where(x => x.IsDialInChecked));
            // Setting DialogResult before Close lets ShowDialog return true to the caller.
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
