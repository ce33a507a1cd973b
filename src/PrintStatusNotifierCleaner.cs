/*
 * Copies two integer settings from a temporary registry key under the current user back into the
 * main settings key, then deletes the temporary key. Main calls ResetValue, which acts only when
 * both keys exist. SetTempValue reads the temporary values into two static fields, and
 * WriteTempValue then writes those fields to the main key. Exceptions are swallowed, and the
 * finally block deletes the temporary key whether or not the copy ran.
 */
using System;
using Microsoft.Win32;

namespace MitaNex
{
	public class PrintStatusNotifierCleaner
	{
		static readonly string RegPath = @"Software\DRADEVIO\Print Status Notifier";
		static readonly string _TEMPPATH = @"Software\DRADEVIO\__Print Status Notifier__temp2";
		static readonly string Key_TopMost = "ForwardWindow";
		static readonly string Key_Popup = "Notification";
		/// <summary>
		/// These fields keep 0 when the temporary key lacks the matching value, so 0 is written in
		/// that case.
		/// </summary>
		static int ForwordValue = 0;
		static int notifyValue = 0;

		static readonly string RegPathRoot = @"Software\DRADEVIO";
		static readonly string TempName = @"__Print Status Notifier__temp2";

		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				// Both branches call ResetValue, so the platform check does not change behaviour.
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					ResetValue();
				}
				else
				{
					ResetValue();
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				DelTempKey();
			}
		}

		static private void DelTempKey()
		{
			try
			{
				RegistryKey regKey = Registry.CurrentUser.OpenSubKey(RegPathRoot, true);
				if (regKey == null)
				{
					return;
				}
				// Passing false means an absent temporary key does not throw.
				regKey.DeleteSubKey(TempName, false);
				regKey.Close();
			}
			catch (Exception)
			{
				//処理なし
			}
		}


		static private void ResetValue()
		{
			if (ExistRegistory())
			{
				SetTempValue();
				WriteTempValue();
			}
		}

		static bool ExistRegistory()
		{
			bool returnValue = false;

			RegistryKey regKey = Registry.CurrentUser.OpenSubKey(RegPath, false);
			if (regKey == null)
			{
				return false;
			}
			returnValue = true;
			regKey.Close();

			RegistryKey regKey2 = Registry.CurrentUser.OpenSubKey(_TEMPPATH, false);
			if (regKey2 == null)
			{
				return false;
			}
			returnValue = true;
			regKey2.Close();
			return returnValue;
		}


		static void SetTempValue()
		{
			int intValue = 0;
			if (GetIntToReg(_TEMPPATH, Key_Popup, ref intValue))
			{
				notifyValue = intValue;

			}

			// If this value is missing, GetIntToReg leaves intValue and ForwordValue unchanged.
			if (GetIntToReg(_TEMPPATH, Key_TopMost, ref intValue))
			{
				ForwordValue = intValue;
			}

		}

		static bool WriteTempValue()
		{
			//戻り値
			bool isTrue = false;
			//レジストリを開く
			RegistryKey subKey = Registry.CurrentUser.OpenSubKey(RegPath, true);
			//対象のレジストリが存在しなければ終了
			if (subKey == null)
			{
				return false;
			}
			isTrue = true;

			//通知設定を保存する
			subKey.SetValue(Key_Popup, notifyValue);
			//常時前面
			subKey.SetValue(Key_TopMost, ForwordValue);
			//レジストリを閉じる
			subKey.Close();
			//戻り値
			return isTrue;
		}


		static bool GetIntToReg(string path, string entry, ref int intvalue)
		{
			RegistryKey subKey = Registry.CurrentUser.OpenSubKey(path, false);
			if (subKey == null)
			{
				return false;
			}
			bool isTrue = false;
			object values = subKey.GetValue(entry);
			if (values == null)
			{
				isTrue = false;
			}
			else
			{
				// A value that is not a boxed int throws here; the exception reaches the catch in
				// Main.
				intvalue = (int)values;
				isTrue = true;
			}
			subKey.Close();
			return isTrue;
		}

	}
}
