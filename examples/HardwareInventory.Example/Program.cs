// Example for HardwareInventory: shows the progress form while the machine id is built, prints the id and exits.
using System;
using System.Windows.Forms;
using HardwareInventory;
using ProgressDialog;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        using (ProgressForm form = new ProgressForm())
        {
            form.Show();
            Application.DoEvents();
            Console.WriteLine("machine id: " + Bindings.ColorConverter.GetMachineId());
            form.Close();
        }
    }
}
