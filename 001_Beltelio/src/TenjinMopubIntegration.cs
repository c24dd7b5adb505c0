using System;
using UnityEngine;

/// <summary>
/// Demo of sending your impression data to attribution partners
/// Note that this is just an example, please modify it to handle the scenario you are integrating with
/// </summary>
public class TenjinMopubIntegration
{
	private static bool _subscribed;

	public static void ListenForImpressions(Action<string> callback)
	{
		// The guard stops repeat calls from adding more handlers, so only the first callback ever
		// receives revenue events.
		if (_subscribed)
		{
			return;
		}

		Debug.LogFormat("AppLevelImpressionData applovinImpressionData");
		MaxSdkCallbacks.OnAdRevenuePaidEvent += (_, impressionData) =>
		{
			string jsonString = JsonUtility.ToJson(impressionData);

			callback(jsonString);
		};

		_subscribed = true;
	}

}
