// Stand-in for Syncfusion's ListViewItem (Syncfusion is not served here): a plain Forms view that
// holds its item's visibility.
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class ListViewItem : ContentView
    {
        public bool Visibility { get; set; } = true;
    }
}
