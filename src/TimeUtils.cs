/*
 * Converts between DateTime and whole Unix seconds, and parses digit-only date strings into
 * DateTime values.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class TimeUtils {
	private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // Unix epoch


	public static long GetUTCTime(){
		return TimeUtils.GetUnixTime( DateTime.UtcNow );
	}

	/// <summary>
	/// Fractional seconds are truncated. DateTime subtraction ignores Kind, so a local time is
	/// measured as if it were UTC.
	/// </summary>
	public static long GetUnixTime( DateTime dt ){
		return ( long )( dt - UNIX_EPOCH ).TotalSeconds;
	}

	public static DateTime GetDateTime( long unixTime ){
		return UNIX_EPOCH.AddSeconds( unixTime );
	}

	public static DateTime? ExtractDate( string dateText )
	{
		if ( string.IsNullOrEmpty( dateText ) ) return null;

		// Greedy match: the last two digits are the day, the two before them the month, and all
		// leading digits the year, so at least five digits are needed.
		Regex regex = new Regex(@"^(\d+)(\d{2})(\d{2})$" );

		Match match = regex.Match ( dateText );
		if ( !match.Success ) return null;

		int year = int.Parse( match.Groups [ 1 ].Value );
		int month = int.Parse( match.Groups [ 2 ].Value );
		int day = int.Parse( match.Groups [ 3 ].Value );

		// A month or day out of range makes the constructor throw rather than return null.
		return new DateTime ( year, month, day );
	}
}
