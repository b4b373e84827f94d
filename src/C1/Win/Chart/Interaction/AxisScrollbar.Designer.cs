using System.Drawing;

namespace C1.Win.Chart.Interaction
{
    partial class AxisScrollbar : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnLeft = new System.Windows.Forms.Button();
            this._btnRight = new System.Windows.Forms.Button();
            this._scrollbar = new C1RangeSlider();
            this.SuspendLayout();
            // 
            // btnScrollLeft
            // 
            this._btnLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnLeft.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this._btnLeft.BackColor = System.Drawing.Color.Transparent;
            this._btnLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._btnLeft.Location = new System.Drawing.Point(0, 0);
            this._btnLeft.Margin = new System.Windows.Forms.Padding(0);
            this._btnLeft.Padding = new System.Windows.Forms.Padding(0);
            this._btnLeft.Name = "btnScrollLeft";
            this._btnLeft.Size = new System.Drawing.Size(20, 20);
            this._btnLeft.TabIndex = 0;
            this._btnLeft.Text = "3";
            this._btnLeft.Font = new Font("Webdings", 12);
            this._btnLeft.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._btnLeft.UseVisualStyleBackColor = false;
            this._btnLeft.UseCompatibleTextRendering=true;
            this._btnLeft.Click += this.OnBtnLeftClick;
            // 
            // btnScrollRight
            // 
            this._btnRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnRight.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this._btnRight.BackColor = System.Drawing.Color.Transparent;
            this._btnRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._btnRight.Location = new System.Drawing.Point(504, 0);
            this._btnRight.Margin = new System.Windows.Forms.Padding(0);
            this._btnRight.Padding = new System.Windows.Forms.Padding(0);
            this._btnRight.Name = "btnScrollRight";
            this._btnRight.Size = new System.Drawing.Size(20, 20);
            this._btnRight.TabIndex = 1;
            this._btnRight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._btnRight.Text = "4";
            this._btnRight.Font = new Font("Webdings", 12);
            this._btnRight.UseVisualStyleBackColor = false;
            this._btnRight.UseCompatibleTextRendering = true;
            this._btnRight.Click += this.OnBtnRightClick;
            // 
            // rangeSlider
            // 
            this._scrollbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scrollbar.Location = new System.Drawing.Point(20, 0);
            this._scrollbar.LowerValue = 0D;
            this._scrollbar.Margin = new System.Windows.Forms.Padding(2);
            this._scrollbar.Maximum = 100D;
            this._scrollbar.Minimum = 0D;
            this._scrollbar.Name = "rangeSlider";
            this._scrollbar.Size = new System.Drawing.Size(484, 73);
            this._scrollbar.Styles.BarStyle.SelectedAreaColor = System.Drawing.SystemColors.ControlDark;
            this._scrollbar.Styles.ThumbStyle.BorderColor = Color.Gray;
            this._scrollbar.Styles.ThumbStyle.BackColor = Color.LightGray;
            this._scrollbar.Styles.ThumbStyle.HotBorderColor = Color.Gray;
            this._scrollbar.Styles.ThumbStyle.HotBackColor = Color.LightGray;
            this._scrollbar.Styles.ThumbStyle.PressedBorderColor = Color.Gray;
            this._scrollbar.Styles.ThumbStyle.PressedBackColor = Color.LightGray;
            this._scrollbar.TabIndex = 2;
            this._scrollbar.Text = "c1RangeSlider1";
            this._scrollbar.UpperValue = 100D;
            this._scrollbar.IsRangeBarVisible = false;
            this._scrollbar.Padding = new System.Windows.Forms.Padding(0);
            this._scrollbar.ScrollBehavior = RangeSliderScrollBehavior.Range;
            this._scrollbar.LargeChange = UpperValue - LowerValue;
            this._scrollbar.IsDirectionReversed = false;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._scrollbar);
            this.Controls.Add(this._btnRight);
            this.Controls.Add(this._btnLeft);
            this.Name = "AxisScrollbar";
            this.Size = new System.Drawing.Size(524, 73);
            this.ResumeLayout(false);
        }

        #endregion
        private C1RangeSlider _scrollbar;
        private System.Windows.Forms.Button _btnLeft;
        private System.Windows.Forms.Button _btnRight;
    }
}
