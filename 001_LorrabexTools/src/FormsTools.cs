using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lorrabex
{
    /// <summary>
    /// Helpers for forms
    /// </summary>
    public static class FormsTools
    {
        /// <summary>
        /// Gives a location where a window of the size stays on a visible screen: the location itself
        /// when it does, otherwise the location moved into the nearest screen's working area.
        /// </summary>
        public static Point mGetCorrectedWindowLocation(Size szWindow, Point ptLocation)
        {
            Rectangle rcWindow = new Rectangle(ptLocation, szWindow);
            foreach (Screen scr in Screen.AllScreens)
            {
                if (scr.WorkingArea.IntersectsWith(rcWindow))
                {
                    return ptLocation;
                }
            }

            Rectangle rcArea = Screen.FromRectangle(rcWindow).WorkingArea;
            int iLeft = Math.Max(rcArea.Left, Math.Min(ptLocation.X, rcArea.Right - szWindow.Width));
            int iTop = Math.Max(rcArea.Top, Math.Min(ptLocation.Y, rcArea.Bottom - szWindow.Height));
            return new Point(iLeft, iTop);
        }
    }
}
