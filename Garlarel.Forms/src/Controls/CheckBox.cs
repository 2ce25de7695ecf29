/*
 * Lays out a Grid holding a single 50-unit-wide library Entry, aligned to the start and given a
 * box border.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garlarel.Forms.Enums;

namespace Garlarel.Forms.Controls
{
    public class CheckBox : Grid
    {
        Entry entry = new Entry();
        public CheckBox()
        {
            entry.WidthRequest = 50;
            entry.HorizontalOptions = LayoutOptions.Start;
            entry.BorderStyle = BorderStyle.Box;
            Children.Add(entry);
        }
    }

}
