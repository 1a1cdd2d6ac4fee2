// Stand-in for the .NET Compact Framework's Microsoft.WindowsCE.Forms.InputPanel, the device's
// soft input panel. frmMain only creates it, so it is a plain class here.

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
	}
}
