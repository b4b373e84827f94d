/*
 * Applies a theme object to the two scroll buttons and the inner range slider. A non-null theme is
 * applied to each button through a ThemeApplier. A null theme resets each button to default
 * colors, no background image and a one-pixel flat border. Either way, the same value is then
 * passed on to the slider.
 */
using System.ComponentModel;

namespace C1.Win.Chart.Interaction
{
    public partial class AxisScrollbar 
    {
        #region ** Theme   

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object theme)
        {
            if (theme != null)
            {
                var adapter = new ThemeApplier(theme);
                adapter.ApplyThemeToObject(_btnLeft);
                adapter.ApplyThemeToObject(_btnRight);
            }
            else
            {
                ApplyDefaultTheme(_btnLeft);
                ApplyDefaultTheme(_btnRight);
            }
            _scrollbar.ThemeChanged(theme);
        }

        private void ApplyDefaultTheme(System.Windows.Forms.ButtonBase ctrl)
        {
            ctrl.ResetForeColor();
            ctrl.ResetBackColor();
            ctrl.BackgroundImage = null;
            ctrl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Tile;
            // Color.Empty lets each flat-appearance color fall back to its default instead of
            // keeping a color set by an earlier theme.
            ctrl.FlatAppearance.BorderColor = System.Drawing.Color.Empty;
            ctrl.FlatAppearance.BorderSize = 1;
            ctrl.FlatAppearance.CheckedBackColor = System.Drawing.Color.Empty;
            ctrl.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Empty;
            ctrl.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Empty;
        }

        #endregion
    }


}
