using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    ///<summary>
    /// Since the "Library" palette does AutoRollUp, sometimes we don't want it to AutoRollUp
    /// when a "alert", "messagebox" or some other command or dialog gets displayed.
    /// This is due to the palette losing focus and it could AutoRollUp and if you launch cmd again while it
    /// is rolled up, it can cause palette not to show up
    ///</summary>
    public class PaletteSetAutoRollUpHelper
    {
        /// <summary>
        /// Saves the current AutoRollUp value and turns it off; pair each call with Restore.
        /// </summary>
        public static void Disable()
        {
            // The palette set is cached on the first call that finds one; while it is still null,
            // later calls look again.
            if (m_ps == null)
                m_ps = DataConnectExtApp.PaletteSet;

            if (m_ps != null)
            {
                // Only one value is saved, so a second Disable before Restore records false and
                // Restore then won't turn AutoRollUp back on.
                m_bAutoRollUp = m_ps.AutoRollUp;
                // Turn off AutoRollUp. Then we can reset it.
                if (m_bAutoRollUp)
                    m_ps.AutoRollUp = false;
            }
        }
        /// <summary>
        /// Does nothing if Disable never found a palette set.
        /// </summary>
        public static void Restore()
        {
            if (m_ps != null)
            {
                // Turn on AutoRollUp again.
                if (m_bAutoRollUp)
                {
                    m_ps.AutoRollUp = m_bAutoRollUp;
                }
                else
                {
                    // When it was off before, it is set off again; an InvalidOperationException is
                    // ignored so the state is simply left as is.
                    try
                    {
                        m_ps.AutoRollUp = false;
                    }
                    catch (InvalidOperationException)
                    {
                        // Sometimes get InvalidOperationException so don't write to log.
                        // This palette could be used by multiple users. Only one person can change AutoRollUp
                        // at a time. Don't display an exception, just don't set it.
                    }
                }
            }
        }

        private static PaletteSet m_ps;
        private static bool m_bAutoRollUp;
    }
}
