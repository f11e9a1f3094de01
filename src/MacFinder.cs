/*
 * Collects the distinct physical addresses of the machine's network interfaces, skipping empty
 * ones and ones made only of zeros. Returns what it has gathered if enumeration throws
 * NetworkInformationException. getUnity5ID returns Unity's device identifier instead.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;

[Serializable]
public class MacFinder
{
	public static string[] GetMacAddress()
	{
		List<string> macs = new List<string>();
		try {
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
				string mac = nic.GetPhysicalAddress().ToString();
				if (mac.Trim('0').Length > 0 && !macs.Contains(mac)) macs.Add(mac);
			}
		}
		catch (NetworkInformationException) {
		}
		return macs.ToArray();
	}

	public static string getUnity5ID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
