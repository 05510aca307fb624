using System.Drawing;

/// <summary>
/// Declared outside any namespace, so it sits in the global namespace rather than under PelneTec.
/// </summary>
public interface MessageBoxInterface {

  string MessageBoxCaption { get; set; }
	string MessageBoxText { get; set; }
	/// <summary>
	/// Start and end colours of the message box's gradient background.
	/// </summary>
	Color MessageBoxGradientBegin { get; set; }
	Color MessageBoxGradientEnd { get; set; }
}
