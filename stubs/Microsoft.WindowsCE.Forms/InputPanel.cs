// Stand-in for the handheld device's soft keyboard (Microsoft.WindowsCE.Forms.InputPanel).
// This machine has no soft keyboard: Enabled only keeps the value it is given.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		public bool Enabled { get; set; }
	}
}
