/*
 * Sorts the time since SessionStarted into labelled tiers, from under one minute to over an hour.
 */
using UnityEngine;

public class TimeTier
{
	private static float sessionStart;

	public static string GetTimeTier()
	{
		// Uses Time.time, so for example 200 seconds returns "lessThanSixMin".
		float diff = (Time.time - sessionStart);
		if(diff < 60)
		{
			return "lessThanOneMin";
		}
		if(diff < 60*3)
		{
			return "lessThanThreeMin";
		}
		if(diff < 60*6)
		{
			return "lessThanSixMin";
		}
		if(diff < 60*10)
		{
			return "lessThanTenMin";
		}
		if(diff < 60*30)
		{
			return "lessThanHalfHour";
		}
		if(diff < 60*60)
		{
			return "lessThanOneHour";
		}
		return "moreThanOneHour";
	}

	internal static void SessionStarted()
	{
		sessionStart = Time.time;
	}
}
