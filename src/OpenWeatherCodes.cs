/*
 * Maps an integer weather id to a description, an icon name and a short code string. The
 * constructor runs DecodeCode first and only then builds timeIconLight from timeIcon. Swapping
 * those two steps would concatenate a null icon and leave timeIconLight as just "weather_".
 */
namespace MelraRen
{
	/// Converts the weather id code provided via JSON to a description, an icon name and a code
	public class OpenWeatherCodes
	{	
		public string timeDescription;
		/// <summary>
		/// Example: for id 800 timeIcon is "sunny", so this becomes "weather_sunny"; for an
		/// unlisted id it becomes "weather_weather".
		/// </summary>
		public string timeIconLight;
		/// <summary>
		/// Several branches share an icon ("sleet", "snow", "thunderstorm", "chance_of_rain"), so
		/// only this code separates them, for example 611 gives "007" and 612 gives "006".
		/// </summary>
		public string timeCode;
		public string timeIcon;
		
		public OpenWeatherCodes (int code)
		{
			DecodeCode (code);
			// Make new string for Light image
			timeIconLight = "weather_" + timeIcon;
		}

		/// <summary>
		/// Overwrites all three time fields on every call, but timeIconLight is set only in the
		/// constructor, so calling this again later leaves it showing the old icon.
		/// </summary>
		public void DecodeCode(int code)
		{
			// Ids that share a result fall through to one branch, for example 621 reaches the
			// heavy snow branch and yields code "001".
			switch (code) {
			case 602: 
			case 621: 
			case 622: 
				timeDescription = "Moderate or heavy snow in area ";
				timeIcon = "heavysnow";
				timeCode = "001";
				break;
			case 314:
			case 321: 
			case 501: 
			case 502: 
			case 503: 
				timeDescription = "Moderate or heavy rain in area ";
				timeIcon = "chance_of_storm";
				timeCode = "002";
				break;
			case 300: 
			case 301: 
			case 302: 
			case 310:
			case 311:
			case 312: 
			case 313: 
			case 500: 
				timeDescription = "Patchy light rain in area ";
				timeIcon = "chance_of_rain";
				timeCode = "003";
				break;
			case 615:
				timeDescription = "Moderate or heavy showers of ice pellets";
				timeIcon = "pellets";
				timeCode = "004";
				break;
			case 620: 
				timeDescription = "Light snow showers";
				timeIcon = "snow";
				timeCode = "005";
				break;
			case 612:
				timeDescription = "Moderate or heavy sleet showers";
				timeIcon = "sleet";
				timeCode = "006";
				break;
			case 611: 
				timeDescription = "Light sleet showers";
				timeIcon = "sleet";
				timeCode = "007";
				break;
			case 504:
			case 522: 
				timeDescription = "Torrential rain shower";
				timeIcon = "thunderstorm";
				timeCode = "008";
				break;
			case 521:
			case 531: 
				timeDescription = "Moderate or heavy rain shower";
				timeIcon = "storm";
				timeCode = "009";
				break;
			case 520: 
				timeDescription = "Light rain shower";
				timeIcon = "rain";
				timeCode = "010";
				break;
			case 601: 
				timeDescription = "Moderate snow";
				timeIcon = "snow";
				timeCode = "011";
				break;
			case 600: 
				timeDescription = "Light snow";
				timeIcon = "chance_of_snow";
				timeCode = "012";
				break;
			case 616: 
				timeDescription = "Freezing rain";
				timeIcon = "chance_of_rain";
				timeCode = "014";
				break;
			case 701: 
				timeDescription = "Mist";
				timeIcon = "mist";
				timeCode = "017";
				break;
			case 711: 
			case 741: 
			case 761: 
			case 762: 
				timeDescription = "Fog";
				timeIcon = "fog";
				timeCode = "018";
				break;
			case 179: 
			case 227: 
				timeDescription = "Blowing snow";
				timeIcon = "chance_of_snow";
				timeCode = "019";
				break;
			case 200: 
			case 201: 
			case 202: 
			case 211: 
			case 212: 
			case 221: 
			case 230: 
			case 231: 
			case 232: 
				timeDescription = "Thundery showers";
				timeIcon = "thunderstorm";
				timeCode = "020";
				break;
			// These ids produce exactly the same three values as the branch just above.
			case 771: 
			case 781:
			case 900: 
			case 901:
			case 902:
			case 903:
			case 906: 
				timeDescription = "Thundery showers";
				timeIcon = "thunderstorm";
				timeCode = "020";
				break;
			case 721: 
			case 731: 
			case 751:
				timeDescription = "Haze";
				timeIcon = "haze";
				timeCode = "021";
				break;
			case 802: 
			case 803: 
			case 804: 
				timeDescription = "Cloudy";
				timeIcon = "cloudy";
				timeCode = "022";
				break;
			case 801: 
				timeDescription = "Partly cloudy";
				timeIcon = "mostly_sunny";
				timeCode = "023";
				break;
			case 800:
				timeDescription = "Clear/Sunny";
				timeIcon = "sunny";
				timeCode = "024";
				break;
			// Any unlisted id, including 0 or a negative one, gets "n.a." with code "023", the
			// same code as partly cloudy, so timeCode alone cannot tell them apart.
			default:
				timeDescription = "n.a.";
				timeIcon = "weather";
				timeCode = "023";
				break;
			}
		}
	}
}
