using System.Windows.Controls;

namespace Symenex.Common.WPF.Controls
{
    /// <summary>
    /// A small clickable image; its size and picture come from the implicit Style in CommonResources.xaml.
    /// </summary>
    public class Icon : Image
    {
    }
}
