/*
 * Returns true once the current day passes the stored day number, optionally saving today's
 * number.
 */
using UnityEngine;
public class utils
{
	public static bool CheckForTomorrow(bool save=true)
	{
		int day = PlayerPrefs.GetInt("LastDate_Key",0);
		
		if(day<System.DateTime.Now.Date.ToOADate())
		{
			if(save)PlayerPrefs.SetInt("LastDate_Key",(int)System.DateTime.Now.Date.ToOADate());		
			return true;
		}
		
		return false;
	}
}
