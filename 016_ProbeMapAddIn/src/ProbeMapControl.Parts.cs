using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ProbeMapAddIn
{
    public partial class ProbeMapControl
    {
        // The map's context menu lives in the control's resources, where XAML makes no fields for
        // named elements: its items are found by name.
        private MenuItem nameMenuItem => MenuItemNamed(nameof(nameMenuItem));
        private MenuItem mapMenuItem => MenuItemNamed(nameof(mapMenuItem));
        private MenuItem probesMenuItem => MenuItemNamed(nameof(probesMenuItem));
        private MenuItem lockMapMenuItem => MenuItemNamed(nameof(lockMapMenuItem));
        private MenuItem showDescriptionsMenuItem => MenuItemNamed(nameof(showDescriptionsMenuItem));

        private MenuItem MenuItemNamed(string name)
        {
            return ((ContextMenu)Resources[Properties.Resources.CreateProbeLabel]).Items.OfType<MenuItem>().First(m => m.Name == name);
        }

        /// <summary>
        /// Shows, beside a probe label, the super tooltip the map has built for it (then empties it
        /// for the next build), and hides it again.
        /// </summary>
        private class ProbeImageSuperTooltipProvider
        {
            private readonly FrameworkElement target;
            private readonly ToolTip toolTip = new ToolTip { Placement = PlacementMode.Bottom };

            public ProbeImageSuperTooltipProvider(FrameworkElement target)
            {
                this.target = target;
                toolTip.PlacementTarget = target;
            }

            public void Show()
            {
                var map = (target.Parent as FrameworkElement)?.Parent as ProbeMapControl;
                if (map == null)
                {
                    return;
                }

                toolTip.Content = map.superTooltip1.ToString();
                map.superTooltip1.Items.Clear();
                toolTip.IsOpen = true;
            }

            public void Hide()
            {
                toolTip.IsOpen = false;
            }
        }
    }
}
