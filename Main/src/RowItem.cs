/*
 * Builds one row of a measurement table as a user control: a name label, read-only boxes for min,
 * max, averaged and current readings, editable low and high alarm limits, a unit label, a send
 * checkbox and a status list. The constructor reorders the child controls and packs them left to
 * right. It then sets up a timer that swaps the row background between BgColor1 and BgColor2 while
 * ValueOutOfRange is true. Most value setters use Invoke to run on the UI thread, and only once
 * the target control's handle exists. IsHeader turns the row into a caption row, and BgColor and
 * FgColor treat the alarm and current-value boxes differently for it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Timers;
using System.Drawing;

namespace Main
{
    public partial class RowItem : UserControl
    {
        System.Timers.Timer Blinker = null;
        /// <summary>
        /// Picks the phase the next tick shows: false gives BgColor2, true gives BgColor1, and each
        /// tick flips it.
        /// </summary>
        bool BlinkTag = false;

        /// <summary>
        /// The alarm color, shown on alternate ticks. BgColor2 is the resting color: the
        /// constructor resets it from BackColor, and BgColor updates it while the value is in
        /// range.
        /// </summary>
        public Color BgColor1 = Color.Firebrick;
        public Color BgColor2 = Color.Gray;
        /// <summary>
        /// When false, BgColor assignments are ignored and going out of range never starts the
        /// timer.
        /// </summary>
        public bool EnabledBlinking = true;

        private bool valueOutOfRange { get; set; }
        public bool ValueOutOfRange
        {
            get { return valueOutOfRange; }
            set
            {
                // Stored first because BgColor reads it to decide whether to replace BgColor2.
                valueOutOfRange = value;
                // Going out of range only starts the timer, so the first color change comes one
                // interval, 1.5 s, later.
                if (value && EnabledBlinking)
                {
                    if (Blinker.Enabled == false) { Blinker.Enabled = true; }
                }
                else
                {
                    // Stopping also puts the row back on the resting color, since a tick may have
                    // left it on BgColor1.
                    Blinker.Enabled = false;
                    BgColor = BgColor2;
                }
            }
        }

        public RowItem()
        {
            InitializeComponent();
            // The loop below places controls from the highest collection index down to 0, each one
            // to the right of the control at the next index. This order therefore fixes the
            // on-screen sequence, and the control at the highest index keeps its designer
            // position.
            this.Controls.SetChildIndex(cmbStatus, 1);
            this.Controls.SetChildIndex(chkSend, 2);
            this.Controls.SetChildIndex(textBoxMaxValue, 3);
            this.Controls.SetChildIndex(label1, 4);
            this.Controls.SetChildIndex(textBoxMinValue, 5);
            this.Controls.SetChildIndex(labelUnit, 6);
            this.Controls.SetChildIndex(textBoxPresentValue, 7);
            this.Controls.SetChildIndex(textBoxAvg5m, 8);
            this.Controls.SetChildIndex(textBoxAvg1, 9);
            this.Controls.SetChildIndex(textBoxAvg24, 10);
            
            this.Controls.SetChildIndex(txtMonth, 11);
            this.Controls.SetChildIndex(textBoxMax, 12);
            this.Controls.SetChildIndex(textBoxMin, 13);
            this.Controls.SetChildIndex(labelName, 14);

            // Each control's neighbor at index i+1 is first narrowed to 50, and then this
            // control's Left is set to that neighbor's right edge plus 2. For example, a neighbor
            // at Left 3 puts this control at 3 + 50 + 2 = 55 and the next at 107. Index 0 keeps
            // its own width.
            for (int i = this.Controls.Count - 2; i >= 0; i--)
            {
                // Resizes to 8.25 pt, keeping family, style and unit; indices 0 and 1 keep their
                // designer font.
                if (i >= 2 && i <= 14)
                {
                    this.Controls[i].Font = new System.Drawing.Font(this.Controls[i].Font.FontFamily, 8.25f, this.Controls[i].Font.Style, this.Controls[i].Font.Unit);
                }

                this.Controls[i+1].Width = 50;
                this.Controls[i].Left = this.Controls[i+1].Left + this.Controls[i+1].Width + 2;
                if (i == 2 || i == 4)
                {
                    this.Controls[i].Width = 55;
                }
            }
            cmbStatus.SelectedIndex = 1;
            // Only the field changes here: cmbStatus has no handle yet, so the setter skips the
            // Invoke, which is why the combo is set directly above.
            Status = 1;
            // boolSend's field stays false here, because its getter returns the field and not the
            // checkbox.
            chkSend.Checked = true;
            // The row's width runs to index 0's right edge plus a 20-pixel margin.
            this.Width = this.Controls[0].Width + this.Controls[0].Left + 20;

            // Captures the designer gray as the color the blink returns to.
            BgColor2 = this.BackColor;

            Blinker = new System.Timers.Timer();
            Blinker.Interval = 1500;
            // Ticks run on the row's UI thread, and the timer goes with the row.
            Blinker.SynchronizingObject = this;
            Disposed += (objD, e) => Blinker.Dispose();
            // Each 1500 ms tick swaps the color, so one full alarm cycle takes 3 s.
            Blinker.Elapsed += (objE, e) =>
            {
                if (BlinkTag)
                {
                    BgColor = BgColor1;
                    BlinkTag = false;
                }
                else
                {
                    BgColor = BgColor2;
                    BlinkTag = true;
                }
            };
        }

        public string Value0
        {
            get { return txtMonth.Text; }
            set
            {
                // Invoke makes the caller wait until the UI thread applies the text. Before the
                // handle exists the value is dropped, not stored, so the getter still returns the
                // designer text.
                if (txtMonth.Created) txtMonth.Invoke((MethodInvoker)(() => { txtMonth.Text = value; }));
            }
        }

        public string Value1 {
            get { return textBoxAvg24.Text; }
            set {               
                if (textBoxAvg24.Created) textBoxAvg24.Invoke((MethodInvoker)(() => { textBoxAvg24.Text = value; }));
            }
        }
        public string Value2 {
            get { return textBoxAvg1.Text; }
            set { 
                if (textBoxAvg1.Created) textBoxAvg1.Invoke((MethodInvoker)(() => { textBoxAvg1.Text = value; }));
            }
        }

        public string Value3 {
            get { return textBoxAvg5m.Text; }
            set { 
                if (textBoxAvg5m.Created) textBoxAvg5m.Invoke((MethodInvoker)(() => { textBoxAvg5m.Text = value; }));
            }
        }

        public string Value4 {
            get { return textBoxPresentValue.Text; }
            set { 
                if (textBoxPresentValue.Created) textBoxPresentValue.Invoke((MethodInvoker)(() => { textBoxPresentValue.Text = value; }));
            }
        }
        
        float valueMin = 0;
        public float ValueMin {
            get { return valueMin; }
            set { 
                valueMin = value;
                // The number is kept even before the handle exists, but the box shows it only once
                // it is created. "n1" gives one decimal with culture grouping, e.g. 1234.56f as
                // 1,234.6 in en-US. Text typed into the box does not flow back into valueMin.
                if (textBoxMinValue.Created) { textBoxMinValue.Invoke((MethodInvoker)(() => { textBoxMinValue.Text = String.Format("{0:n1}", value); })); }
                else { }
            }
        }

        float valueMax = 0;
        public float ValueMax { 
            get { return valueMax; }
            set {
                valueMax = value;
                if (textBoxMaxValue.Created) { textBoxMaxValue.Invoke((MethodInvoker)(() => { textBoxMaxValue.Text = String.Format("{0:n1}", value); })); }
                else { }
            }
        }

        public string ValueRangeMin {
            get { return textBoxMin.Text; }
            set { 
                if (textBoxMin.Created) textBoxMin.Invoke((MethodInvoker)(() => { textBoxMin.Text = value; }));
            }
        }

        public string ValueRangeMax {
            get { return textBoxMax.Text; }
            set { 
                if (textBoxMax.Created) textBoxMax.Invoke((MethodInvoker)(() => { textBoxMax.Text = value; }));
            }
        }

        bool bChkSend = false;
        public bool boolSend {
            get { return bChkSend; }
            set {
                // The getter returns the last value assigned here, not chkSend.Checked.
                bChkSend = value;
                if (chkSend.Created) { chkSend.Invoke((MethodInvoker)(() => { chkSend.Checked = value; }));}
                else { }
            }
        }

        int status = 0;
        public int Status {
            get { return status; }
            set {
                status = value;
                // Valid indices are 0 to 8, one per status entry. Outside that range the ComboBox
                // throws on the UI thread, and Invoke passes the exception back to the caller
                // after status is already stored.
                if (cmbStatus.Created) { cmbStatus.Invoke((MethodInvoker)(() => { cmbStatus.SelectedIndex = value; })); }
                else { }
            }
        }

        public Color BgColor
        {
            set
            {
                // With blinking disabled the whole setter does nothing, including the restore to
                // BgColor2 in ValueOutOfRange.
                if (!EnabledBlinking)
                {
                }
                else
                {
                    this.BackColor = value;
                    textBoxMin.BackColor = value;
                    textBoxMax.BackColor = value;
                    textBoxAvg1.BackColor = value;
                    textBoxAvg24.BackColor = value;
                    textBoxAvg5m.BackColor = value;
                    txtMonth.BackColor = value;
                    // While in range, any assigned color becomes the new resting color. During an
                    // alarm, the blink colors leave BgColor2 untouched so the timer can return to
                    // it.
                    if (!valueOutOfRange) { BgColor2 = this.BackColor; }
                    if (IsHeader)
                    {
                        textBoxMinValue.BackColor = value;
                        textBoxMaxValue.BackColor = value;
                        textBoxPresentValue.BackColor = value;
                    }
                    else
                    {
                        // Data rows darken the current-value box by 30 per channel, floored at 0.
                        // The 107 gray becomes 77, and Firebrick (178, 34, 34) becomes (148, 4,
                        // 4). The alarm limit boxes keep their own color.
                        textBoxPresentValue.BackColor = Color.FromArgb(Math.Max(value.R - 30, 0), Math.Max(value.G - 30, 0), Math.Max(value.B - 30, 0));
                    }
                }
            }
        }

        public Color FgColor
        {
            set
            {
                this.ForeColor = value;
                textBoxAvg1.ForeColor = value;
                textBoxAvg24.ForeColor = value;
                textBoxAvg5m.ForeColor = value;
                textBoxMin.ForeColor = value;
                textBoxMax.ForeColor = value;
                txtMonth.ForeColor = value;
                // Only a header recolors the current-value box; data rows keep the designer's
                // Chartreuse.
                if (IsHeader)
                {
                    textBoxPresentValue.ForeColor = value;
                }
            }
        }

        bool isHeader = false;        
        public bool IsHeader
        {
            get { return isHeader; }
            set
            {
                // Every assignment, true or false, applies the caption layout below. The stored
                // flag only changes how BgColor and FgColor treat the alarm and current-value
                // boxes.
                isHeader = value;
                ModuleName = "";
                ModuleUnit = "";
                textBoxMin.Text = "Min";
                textBoxMax.Text = "Max";
                txtMonth.Text = "1 Month";
                textBoxAvg24.Text = "24 Hrs";
                textBoxAvg1.Text = "1 Hr";
                textBoxAvg5m.Text = "5 Mins";
                textBoxPresentValue.Text = "Current";
                textBoxMinValue.Text = "Low-Alarm";
                textBoxMaxValue.Text = "Hi-Alarm";
                chkSend.Hide();
                cmbStatus.Hide();
                
                textBoxMinValue.ReadOnly = true;
                textBoxMaxValue.ReadOnly = true;

                textBoxMinValue.BorderStyle = BorderStyle.None;
                textBoxMaxValue.BorderStyle = BorderStyle.None;
                textBoxPresentValue.BorderStyle = BorderStyle.None;

                // With their borders removed, these boxes are moved up to the same top as the
                // other read-only boxes.
                textBoxPresentValue.Top = textBoxAvg1.Top;
                textBoxMinValue.Top = textBoxAvg1.Top;
                textBoxMaxValue.Top = textBoxAvg1.Top;

                foreach (Control C in this.Controls)
                {
                    // This is an exact type match, so only plain TextBox children turn bold.
                    if (C.GetType() == typeof(TextBox))
                    {
                        C.Font = new System.Drawing.Font(C.Font, FontStyle.Bold);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the label directly with no Invoke, so this and ModuleUnit must be set from the UI
        /// thread.
        /// </summary>
        public string ModuleName {
            get { return labelName.Text; }
            set { labelName.Text = value; }
        }

        public string TowerID {
            get;
            set;
        }
        
        public string ModuleUnit {
            get { return labelUnit.Text; }
            set { labelUnit.Text = value; }
        }

        
    }
}
