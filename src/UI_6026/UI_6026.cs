/*
 * Shows a modal dialog for the module in io with the offline flag, disposes it, and reports any
 * exception through EventCenter under the module ID.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class UI_6026:IPlugin
    {
        public void Execute(CIO io,bool ifOffline)
        {
            try
            {
                frmUI6026 dlg = new frmUI6026(io,ifOffline);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    dlg.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                }
                // A form opened with ShowDialog is only hidden when it closes, so it has to be
                // disposed here.
                dlg.Dispose();
            }
            catch (Exception e)
            {
                EventCenter.Raise(io.module.ID + "Load Form Failed", e.Message);
            }
        }
    }
}
