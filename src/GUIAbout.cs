/*
 * Static purchase and unlock state read by other screens, such as appStore and unlocked in
 * GUINavegation. generatePassword derives a code from an email and a product by hashing twice with
 * Md5.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIAbout : MonoBehaviour
{
	[NonSerialized]
	public static bool unibill;

	[NonSerialized]
	public static AppStore appStore;

	[NonSerialized]
	public static bool coincharged;

	[NonSerialized]
	public static bool unlocked;

	[NonSerialized]
	public static string expiration = string.Empty;

	[NonSerialized]
	public static int koins;

	[NonSerialized]
	public static string thesaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/MSSCheck.php";

	[NonSerialized]
	public static string thepaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/PPPCheck.php";

	[NonSerialized]
	public static string themaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/MACCheck.php";

	public static string generatePassword(string email, string product)
	{
		// Takes the hex MD5 of "email|product", then the MD5 of that hex with a fixed suffix
		// appended. For example, ("a", "b") first hashes "a|b".
		return Md5.Md5Sum(Md5.Md5Sum(email + "|" + product) + "KEY_SALT_PLACEHOLDER");
	}
}
