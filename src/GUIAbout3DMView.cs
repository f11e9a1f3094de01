/*
 * Draws the GUIAbout3DM screen in one of three states, checked in order. The first is a
 * confirmation dialog whose buttons set messageString to "YES" or "NO". The second is an OK prompt
 * that clears the message and the SMS error. The third is the default form, whose buttons start
 * registration, subscription and cancellation. The GUI matrix scales a virtual width of
 * GUISettingss.widthLimit to the screen. The fields it reads and writes (messageString,
 * showConfirmation, showOK, optin, myNumber, pin) are shared with the class's other half.
 */
using UnityEngine;

// The other half of GUIAbout3DM: its screen (messages, the confirmation dialog, the number and PIN fields, the buttons).
public partial class GUIAbout3DM : MonoBehaviour
{
	public virtual void OnGUI ()
	{
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
		maxwidth = GUISettingss.widthLimit;
		// The virtual height keeps the screen's aspect ratio; e.g. a widthLimit of 960 on a
		// 1920x1080 screen gives 540.
		maxheight = GUISettingss.widthLimit * Screen.height / Screen.width;
		GUI.skin = skinrest;
		int x = maxwidth / 2;
		if (blackBox) GUI.DrawTexture(new Rect(x - 320, 80, 640, maxheight - 120), blackBox);
		// An empty messageString falls back to PlayIntroSound's message, and either one is looked
		// up as a text key.
		GUI.Label(new Rect(x - 300, 100, 600, 240), LanguageManager.GetText(messageString == string.Empty ? PlayIntroSound.messageString : messageString));
		if (showConfirmation) {
			GUI.Label(new Rect(x - 300, 350, 140, 40), LanguageManager.GetText("Phone number"));
			myNumber = GUI.TextField(new Rect(x - 150, 350, 300, 40), myNumber);
			// The PIN field appears only when optin is set.
			if (optin) {
				GUI.Label(new Rect(x - 300, 400, 140, 40), LanguageManager.GetText("PIN"));
				pin = GUI.TextField(new Rect(x - 150, 400, 300, 40), pin);
			}
			if (GUI.Button(new Rect(x - 160, 470, 150, 50), LanguageManager.GetText("Accept"))) {
				messageString = "YES";
				showConfirmation = false;
			}
			if (GUI.Button(new Rect(x + 10, 470, 150, 50), LanguageManager.GetText("Cancel"))) {
				messageString = "NO";
				showConfirmation = false;
			}
			// Returning here keeps the form below from being drawn under the dialog.
			return;
		}
		if (showOK) {
			if (GUI.Button(new Rect(x - 75, 470, 150, 50), LanguageManager.GetText("OK"))) {
				messageString = string.Empty;
				showOK = false;
				smsError = false;
			}
			// While the OK prompt shows, only its button is drawn.
			return;
		}
		GUI.Label(new Rect(x - 300, 350, 140, 40), LanguageManager.GetText("Phone number"));
		myNumber = GUI.TextField(new Rect(x - 150, 350, 300, 40), myNumber);
		if (GUI.Button(new Rect(x - 150, 400, 300, 50), LanguageManager.GetText("Validate"))) {
			// The device identifier is stored before the check starts. The password is derived
			// from the typed number with the product "Subscription".
			themacaddress = MacFinder.getUnity5ID();
			StartCoroutine(checkRegister(generatePassword(myNumber, "Subscription")));
		}
		if (GUI.Button(new Rect(x - 310, 480, 200, 50), LanguageManager.GetText("Subscribe"))) StartCoroutine(PeruSubscription());
		if (GUI.Button(new Rect(x - 100, 480, 200, 50), LanguageManager.GetText("Validate Subscription"))) ValidateSubscription();
		if (GUI.Button(new Rect(x + 110, 480, 200, 50), LanguageManager.GetText("Cancel Subscription"))) StartCoroutine(CancelPurchase());
	}

	public virtual string generatePassword (string email, string product)
	{
		return GUIAbout.generatePassword(email, product);
	}
}
