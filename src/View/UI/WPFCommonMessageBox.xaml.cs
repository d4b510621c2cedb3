/*
 * Defines button sets; YesNoCancel is 3, which makes YesNo 4 and None 5.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFLauncher.View.UI
{
    public enum MessageBoxButton
    {
        OK,
        OKCancel,
        YesNoCancel = 3,
        YesNo
        ,
        None
    }
}
