using System.Windows.Forms;
using ProgressDialog;
using Xunit;

public class ProgressFormTests
{
    [Fact]
    public void FormOpensAsTopMostToolWindowWithTheBarAt65()
    {
        ProgressForm form = new ProgressForm();
        form.Show();
        Application.DoEvents();

        Assert.True(form.Visible);
        Assert.True(form.TopMost);
        Assert.Equal(FormBorderStyle.FixedToolWindow, form.FormBorderStyle);
        Assert.Equal(DockStyle.Fill, form.progressBar1.Dock);
        Assert.Equal(65, form.progressBar1.Value);

        form.Close();
        Assert.True(form.IsDisposed);
    }
}
