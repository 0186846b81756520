namespace ProgressDialog
{
	internal partial class ProgressForm
	{
		/// <summary>
		/// A runtime hook, as RunApplication is.
		/// </summary>
		internal static void e1wimjP8QbGSod6SKf3(object form)
		{
			global::Bootstrap.Bootstrapper.Warmup();
		}
	}
}
