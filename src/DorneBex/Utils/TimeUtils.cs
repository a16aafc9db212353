/*
 * Formats second counts as display strings in three styles, and offers a coroutine wait that
 * ignores Time.timeScale.
 */
using System.Collections;

namespace DorneBex.Utils
{
	public class TimeUtils
	{
		public static string GetFormattedCountdownTime (int in_Seconds, bool in_IncludeSeconds = true) 
		{
			// Hours do not wrap at 24: 90000 s gives "25:00:00 h", and 3725 s gives "01:02:05 h".
			int hours = in_Seconds / 3600;
			int minutes = (in_Seconds / 60) % 60;
			int seconds = in_Seconds % 60;

			if (in_IncludeSeconds)
			{
				return hours.ToString("D2") + ":" + minutes.ToString ("D2") + ":" + seconds.ToString ("D2") + " h";				
			}
			else
			{
				return hours.ToString("D2") + ":" + minutes.ToString ("D2") + " h";				
			}
		}

		public static string GetFormattedTextTime (int in_Seconds) 
		{
			string time = string.Empty;

			// Up to 120 s prints plain seconds. Up to 90 minutes prints minutes with optional
			// seconds, for example 2707 gives "45min 07s". Above that it prints hours, for example
			// 7205 gives "2h 00min 05s" and 7200 gives "2h".
			if (in_Seconds <= 120)
			{
				time += in_Seconds.ToString () + "s";
			}
			else if (in_Seconds <= 90 * 60)
			{
				int minutes = in_Seconds / 60;
				int seconds = in_Seconds % 60;
				time += minutes.ToString () + "min";
				if (seconds > 0)
				{
					time += " " + seconds.ToString ("D2") + "s";			
				}
			}
			else
			{
				int hours = in_Seconds / 3600;
				int minutes = (in_Seconds % 3600) / 60;
				int seconds = in_Seconds % 60;
				time += hours.ToString () + "h";
				if (minutes > 0 || seconds > 0)
				{
					time +=  " " + minutes.ToString ("D2") + "min";					
				}

				if (seconds > 0)
				{
					time += " " + seconds.ToString ("D2") + "s";			
				}
			}
			return time;
		}

		public static string GetFormattedTime (int in_Seconds) 
		{
			string time = string.Empty;

			// Up to 5400 s, hours are not split off, so 5400 prints "90:00" while 5430 prints
			// "1:30:30".
			if (in_Seconds <= 90 * 60)
			{
				int minutes = in_Seconds / 60;
				int seconds = in_Seconds % 60;
				time += minutes.ToString ("D2") + ":";
				time += seconds.ToString ("D2");
			}
			else
			{
				int hours = in_Seconds / 3600;
				int minutes = (in_Seconds % 3600) / 60;
				int seconds = in_Seconds % 60;
				time += hours.ToString () + ":";
				time += minutes.ToString ("D2") + ":";
				time += seconds.ToString ("D2");
			}

			return time;
		}

		public static IEnumerator WaitForSecondsUnscaled (float in_Seconds)
		{
			float elapsedTime = 0.0f;
			// The check runs after each end-of-frame wait; because of <=, at least one frame
			// passes even for 0 seconds.
			while (elapsedTime <= in_Seconds)
			{
				elapsedTime += UnityEngine.Time.unscaledDeltaTime;
				yield return new UnityEngine.WaitForEndOfFrame ();
			}
		}
	}
}
