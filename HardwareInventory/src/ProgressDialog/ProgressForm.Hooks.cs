namespace ProgressDialog
{
	internal partial class ProgressForm
	{
		/// <summary>
		/// A runtime hook, as RunApplication is.
		/// </summary>
		internal static void RunFormHook(object form)
		{
			global::Bootstrap.Bootstrapper.Warmup();
		}
	}
}
