// Stand-in for the Android SMS plug-in (SMSPlugin.SendSMS). Nothing is sent: each message is recorded in Sent as
// "<number> <text>", and no answer ever comes (the operator's service is unpaid).
using System.Collections.Generic;

public static class SMSPlugin
{
	public static List<string> Sent = new List<string>();
	public static void SendSMS(string number, string text) { Sent.Add(number + " " + text); }
}
