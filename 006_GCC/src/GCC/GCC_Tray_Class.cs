/*
 * Wraps a Windows Forms NotifyIcon for the app. Create_Tray shows the icon with a tooltip and a
 * one-item context menu. A left click on the icon raises ButClick_Fun with 1, while the menu item
 * hides the icon and raises it with 0. Show_Try toggles visibility once the icon exists.
 */
using System.Drawing;
using System.Windows.Forms;
using static System.Windows.Forms.NotifyIcon;

namespace GCC
{
    public class GCC_Tray_Class 
    {
        private ToolStripMenuItem mi = new ToolStripMenuItem();
        private ContextMenuStrip m_contextMenu = new ContextMenuStrip();

        public event TrayClick_delegate ButClick_Fun;
        public delegate void TrayClick_delegate(object Sender, int But_Sel);

        NotifyIcon notifyIcon = null;

        /// <summary>
        /// Call this once per instance: m_contextMenu is never recreated, so each call adds another
        /// close item to the same menu.
        /// </summary>
        public void Create_Tray(Icon Show_Icon, string Tip_string, string Close_string)
        {
            notifyIcon = new NotifyIcon();

            notifyIcon.MouseClick += notifyIcon_MouseClick;
            notifyIcon.Icon = Show_Icon;
            notifyIcon.Text = Tip_string;

            mi = new ToolStripMenuItem();
            mi.Text = Close_string;
            mi.Click += MItem_Click;

            m_contextMenu.Items.Add(mi);
            notifyIcon.ContextMenuStrip = m_contextMenu;
            notifyIcon.Visible = true;
        }
        private void notifyIcon_BalloonTipClosed(object sender, System.EventArgs e)
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }
        private void MItem_Click(object sender, System.EventArgs e)
        {
            // The icon is hidden even when no handler is attached.
            notifyIcon.Visible = false;
            if (ButClick_Fun != null)
            {
                notifyIcon.Visible = false;
                ButClick_Fun(sender, 0);
            }
        }
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (ButClick_Fun != null)
                {
                    ButClick_Fun(sender, 1);
                }
            }
        }
        /// <summary>
        /// Before Create_Tray there is no icon, so the call does nothing.
        /// </summary>
        public void Show_Try(bool Visible) 
        {
            if (notifyIcon != null) 
            {
                notifyIcon.Visible = Visible;
            }
        }
    }
}
