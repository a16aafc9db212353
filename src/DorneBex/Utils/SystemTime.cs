/*
 * Keeps countdowns across app restarts. For each id it stores, as XML through PersistenceManager,
 * a snapshot of wall-clock time and Environment.TickCount together with target values for both. A
 * static reference snapshot taken in Start decides whether wall-clock time comes from DateTime.Now
 * or from its stored date advanced by the ticks elapsed since. When a countdown is loaded and the
 * tick counter has gone backwards, or internet time is in use, the stored tick values are rebased
 * and saved again. Remaining time is measured against DateTime.Now.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DorneBex.BaF;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UnityServices;
using UnityEngine;

namespace DorneBex.Utils
{
	public class SystemTime : MonoBehaviour
	{
		/// <summary>
		/// Because this is static, the reboot analytics event is sent at most once while it stays
		/// set.
		/// </summary>
		private static bool g_WasRebootTracked;
		private static bool g_WasInternetTimeChecked = false;
		private static SaveTimeData g_WebCheckedSafeTime;
		

		// Use this for initialization
		void Start()
		{
			// assuming the device clock was correct when the game started we can use this to validate the system time.
			g_WebCheckedSafeTime = new SaveTimeData();
			g_WebCheckedSafeTime.clockTimes = Environment.TickCount;
			g_WebCheckedSafeTime.isInternetTime = false;
		}

		private static SaveTimeData GetSaveTimeData(int in_Seconds)
		{
			SaveTimeData data = new SaveTimeData();
			// Both clocks are captured together, and the targets add the same span to each. For
			// example, 60 seconds adds 60000 to the tick count and one minute to the date.
			data.clockTimes = Environment.TickCount;
			if (g_WebCheckedSafeTime.isInternetTime)
			{
				data.isInternetTime = true;
				data.dateTime = GetNetworkAddedDateTime();
			}
			else
			{
				data.isInternetTime = false;
				data.dateTime = DateTime.Now;
			}
			data.targetClockTime = data.clockTimes + in_Seconds * 1000;
			data.targetDateTime = data.dateTime.Add(new TimeSpan (0,0, in_Seconds));

			return data;
		}

		/// <summary>
		/// Gets the network added date time.
		/// </summary>
		/// <returns>The network added date time.</returns>
		private static DateTime GetNetworkAddedDateTime()
		{
			// TickCount is in milliseconds. For example, snapshot ticks of 10000 and current ticks
			// of 75500 add 65 seconds, and integer division drops the remainder.
			int seconds = Environment.TickCount - g_WebCheckedSafeTime.clockTimes;
			var wackedDateTime = g_WebCheckedSafeTime.dateTime;
			return wackedDateTime.Add(new TimeSpan(0,0, seconds / 1000));
		}

		/// <summary>
		/// Swaps the endianness.
		/// </summary>
		/// <returns>The value with swapped byte order.</returns>
		/// <param name="x">The value.</param>
		private static uint SwapEndianness(ulong x) 
		{ 
			// Only the low 32 bits of x take part; for example, 0x11223344 becomes 0x44332211.
			return (uint) (((x & 0x000000ff) << 24) + ((x & 0x0000ff00) << 8) + 
				((x & 0x00ff0000) >> 8) + ((x & 0xff000000) >> 24)); 
		}

		[Serializable]
		public struct SaveTimeData
		{
			public DateTime dateTime;
			public int clockTimes;
			public DateTime targetDateTime;
			public int targetClockTime;
			public bool isInternetTime;

			/// <summary>
			/// Values are equal only when all five fields match. LoadCountdown uses a comparison
			/// with the default value to detect a failed read.
			/// </summary>
			public static bool operator == (SaveTimeData s1, SaveTimeData s2)
			{
				return s1.dateTime == s2.dateTime && s1.clockTimes == s2.clockTimes && s1.targetClockTime == s2.targetClockTime && s1.targetDateTime == s2.targetDateTime && s1.isInternetTime == s2.isInternetTime;
			}

			public static bool operator !=(SaveTimeData s1, SaveTimeData s2)
			{
				return s1.dateTime != s2.dateTime || s1.clockTimes != s2.clockTimes || s1.targetClockTime != s2.targetClockTime || s1.targetDateTime != s2.targetDateTime || (!s1.isInternetTime.Equals(s2.isInternetTime));
			}
		}

		public class Countdown
		{
			private static readonly string COUNTDOWN_PREFIX = "Countdown_";

			private SaveTimeData m_SaveTime;
			private int m_StartSeconds;

			public Countdown(int in_Seconds)
			{
				m_StartSeconds = in_Seconds;
				m_SaveTime = GetSaveTimeData (in_Seconds);
			}

			private Countdown(SaveTimeData in_Safetime)
			{
				m_SaveTime = in_Safetime;
				// Start seconds are rebuilt from the stored span between date and target date,
				// truncated to whole seconds.
				m_StartSeconds = (int)(in_Safetime.targetDateTime.Subtract (in_Safetime.dateTime)).TotalSeconds;
			}

			public int GetStartSeconds()
			{
				return m_StartSeconds;
			}

			public int GetRemainingSeconds()
			{
				// The result never goes below 0, and fractions are truncated.
				return (int) Math.Max(0, (m_SaveTime.targetDateTime.Subtract (DateTime.Now)).TotalSeconds );
			}

			public float GetNormalizedTimeFill()
			{
				// This is the fraction of time elapsed; for example, start 300 and remaining 120
				// give 180 / 300 = 0.6.
				return Mathf.Clamp01((float) (GetStartSeconds () - GetRemainingSeconds()) / (float)GetStartSeconds());
			}

			public void Save(string in_ID)
			{
				PersistenceManager.Store(GenerateID(in_ID), SerializeSaveTimeData(this.m_SaveTime));
			}

			public static bool IsLevelCountdownActive(LevelFile in_File)
			{
				// Loading may rewrite or clear the stored entry as a side effect.
				SystemTime.Countdown countdown = LoadLevelFileCountdown (in_File);
				if (countdown == null)
				{
					return false;
				}
				return countdown.GetRemainingSeconds() > 0;
			}

			public static Countdown LoadLevelFileCountdown(LevelFile in_File)
			{
				return LoadCountdown (in_File.id);
			}

			public void SaveLevelFileCountdown(LevelFile in_File)
			{
				Save (in_File.id);
			}

			public static Countdown LoadCountdown(string in_ID)
			{
				Countdown countdown = null;

				string serializedCountdown = PersistenceManager.GetString (GenerateID (in_ID));

				// Returns null when nothing, or an empty string, is stored under the id.
				if (!string.IsNullOrEmpty (serializedCountdown))
				{
					var safeTime = DeserializeSaveTimeData (serializedCountdown);

					// A default value means the XML could not be read, so the entry is cleared and
					// null is returned.
					if (safeTime != default(SaveTimeData))
					{
						// A current TickCount below the stored one means the counter went
						// backwards since saving.
						if (Environment.TickCount < safeTime.clockTimes && !g_WasRebootTracked)
						{
							g_WasRebootTracked = true;
							UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_DEVICE_REBOOT, new System.Collections.Generic.Dictionary<string, object>());
						}

						int startSeconds = (int)(safeTime.targetDateTime - safeTime.dateTime).TotalSeconds;

						var currentSafeTime = GetSaveTimeData (0);
						
						// Rebasing sets clockTimes to the current ticks minus the elapsed
						// wall-clock milliseconds. For example, 400000 ticks and 300 s since the
						// saved date give 100000; with a 600 s span, targetClockTime becomes
						// 700000. The corrected data is stored again.
						if (currentSafeTime.isInternetTime || Environment.TickCount < safeTime.clockTimes)
						{
							safeTime.clockTimes = Environment.TickCount - (int)(currentSafeTime.dateTime - safeTime.dateTime).TotalSeconds * 1000;
							safeTime.targetClockTime = safeTime.clockTimes + startSeconds * 1000;

							string reSafed = SerializeSaveTimeData(safeTime);

							PersistenceManager.Store (GenerateID (in_ID), reSafed);
						}

						countdown = new Countdown (safeTime);
					}
					else
					{
						Debug.Log("Deleting Countdown with id " + in_ID);
						DeleteSerializedCountdown(in_ID);
					}
				}

				return countdown;
			}

			private static string GenerateID(string in_ID)
			{
				return COUNTDOWN_PREFIX + in_ID;
			}

			public static void DeleteSerializedCountdown(string in_ID)
			{
				// An empty string is what LoadCountdown treats as no countdown.
				PersistenceManager.Store(GenerateID(in_ID), string.Empty);
			}

			private static SaveTimeData DeserializeSaveTimeData(string in_String)
			{
				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(SaveTimeData));

					StringReader reader = new StringReader(in_String);
					XmlReaderSettings settings = new XmlReaderSettings();
					// DTD processing is prohibited and no resolver is set, so the reader loads no
					// external entities.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					XmlReader xmlReader = XmlReader.Create(reader, settings);
					return (SaveTimeData) serializer.Deserialize(xmlReader);

				}
				catch (Exception ex)
				{
					Debug.LogError(ex.Message);
				}
				
				// Any failure is logged and yields a default value, which LoadCountdown then
				// deletes.
				return new SaveTimeData ();
			}
			
			private static string SerializeSaveTimeData(SaveTimeData in_SafeTime)
			{
				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(SaveTimeData));

					StringWriter stringWriter = new StringWriter();
					serializer.Serialize(stringWriter, in_SafeTime);
					return stringWriter.ToString();

				}
				catch (Exception ex)
				{
					Debug.LogError(ex.Message);
				}
				// On failure, Save stores this empty string, which later reads back as no
				// countdown.
				return string.Empty;
			}
		}
	}
}
