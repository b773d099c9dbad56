using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// Keeps a form's controls in proportion to the form: the client size and the bounds of every
    /// control are taken when this is made, and Form_Resize scales each control's first bounds by
    /// the form's new client size against its first one.
    /// </summary>
    public class Resize
    {
        private readonly Form form;
        private readonly Size firstsize;
        private readonly Dictionary<Control, Rectangle> firstbounds = new Dictionary<Control, Rectangle>();

        public Resize(Form form)
        {
            this.form = form;
            firstsize = form.ClientSize;
            Take(form);
        }

        private void Take(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                firstbounds[control] = control.Bounds;
                Take(control);
            }
        }

        public void Form_Resize(object sender, EventArgs e)
        {
            double x = (double)form.ClientSize.Width / firstsize.Width;
            double y = (double)form.ClientSize.Height / firstsize.Height;
            foreach (KeyValuePair<Control, Rectangle> item in firstbounds)
            {
                Rectangle b = item.Value;
                item.Key.Bounds = new Rectangle((int)(b.X * x), (int)(b.Y * y), (int)(b.Width * x), (int)(b.Height * y));
            }
        }
    }
}
