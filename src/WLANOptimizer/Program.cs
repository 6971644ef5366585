using System;
using System.Windows.Forms;

namespace WLANOptimizer {
	static class Program {
		/// <summary>
		/// The message loop runs without a main form: closing the window only hides it to the
		/// tray, and the tray's Quit ends the loop with Application.Exit().
		/// </summary>
		[STAThread]
		static void Main() {
			Form1 form = new Form1();
			if(!Form1.minimize) {
				form.Show();
			}
			Application.Run();
		}
	}
}
