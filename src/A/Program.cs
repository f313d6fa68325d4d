using System;
using System.Windows.Forms;

namespace A {

  /// <summary>
  /// Windows application entry point.
  /// </summary>
  static class Program {

    /// <summary>
    /// The main entry point for the VoiceAgain application.
    /// </summary>
    [STAThread]
    private static void Main() {
      // Startup initialization runs before the exception handler is attached, so errors thrown
      // inside it are not routed to the exception dialog.
      VoiceAgain.EmbeddedAssemblyResolver.Initialize();

      // The handler must be attached before the first form is created.
      Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      bool started = WW.NV(new MainForm());
    }

    /// <summary>
    /// Handler for unhandled application thread exceptions.
    /// </summary>
    private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) {
      ExceptionDialog dialog = new ExceptionDialog(e.Exception);
      // Only Abort ends the application; any other result resumes the message loop.
      if (DialogResult.Abort == dialog.ShowDialog()) {
        Application.Exit();
      }
    }
  }
}
