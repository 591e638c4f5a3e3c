/*
 * Fetches OpenWeatherMap forecasts for the location held in ModMain as XML and turns them into
 * bindable collections of OpenForecastPeriod. GetForecastWeather queries the daily endpoint and
 * passes the response to ReadStreamBack, which builds one period per time element.
 * GetOpenHourWeather queries the other endpoint and passes the response to ReadHourStream, which
 * groups periods into one OpenHoursCollection per calendar day. Both parsers hand the shared
 * fields to GetCommonReaderData, copy their result into ModMain, set a ModMain flag and save the
 * list through StorageHelper. Success and failure are reported only through the Ok/Ko flag pairs,
 * which the fetch methods, the parsers and GetCommonReaderData all write.
 */
using System;
using System.Net;
using System.Xml;
using System.Collections.ObjectModel;
using System.IO;
using System.ComponentModel;

namespace MelraRen
    {
    public class OpenForecast : INotifyPropertyChanged
        {
        /// <summary>
        /// Daily periods, one per time element of the daily response; ReadStreamBack replaces the
        /// whole collection on each parse.
        /// </summary>
        public ObservableCollection<OpenForecastPeriod> OpenForecastList { get; set; }
        /// <summary>
        /// Hourly periods grouped by calendar day, in response order; ReadHourStream replaces it on
        /// each parse.
        /// </summary>
        public ObservableCollection<OpenHoursCollection> HoursWeatherList { get; set; }
        /// <summary>
        /// The day group being filled while ReadHourStream walks the response; it is added to
        /// HoursWeatherList when the date changes and once more after the last period.
        /// </summary>
        public OpenHoursCollection HoursPeriodsList { get; set; }
        /// <summary>
        /// Flag pair for the daily request. The constructor starts it at Ok true and Ko false, and
        /// within this class only the constructor clears Ko, so a failure stays visible after a
        /// later success.
        /// </summary>
        public bool openWeatherOk { get; set; }
        public bool openWeatherKo { get; set; }
        /// <summary>
        /// Same flag pair for the hourly request; it is set by GetOpenHourWeather, by
        /// ReadHourStream and by GetCommonReaderData when called with hoursData true.
        /// </summary>
        public bool hourWeatherOk { get; set; }
        public bool hourWeatherKo { get; set; }
        /// <summary>
        /// Base URLs; each request appends lat/lon and then the option fragments below, each of
        /// which begins with an ampersand.
        /// </summary>
        string weatherRq =  "https://api.openweathermap.org/data/2.5/forecast?";
        string forecasRq =  "https://api.openweathermap.org/data/2.5/forecast/daily?";
        private string weatherKy =  "&APPID=YOUR_OPENWEATHERMAP_APPID";
        /// <summary>
        /// Completed once by the constructor with imperial or metric, so the response already
        /// carries numbers in the units that the temperature labels later show.
        /// </summary>
        private string typeUnits =  "&units=";
        /// <summary>
        /// Asks the daily endpoint for 15 entries; the hourly request does not send it.
        /// </summary>
        private string numOfDays = "&cnt=15";
        private string modOutput =  "&mode=xml";
        /// <summary>
        /// Built when the instance is created, so a later change of ModMain.openLang affects only
        /// new instances.
        /// </summary>
        private string wlanguage =  "&lang=" + ModMain.openLang;
        /// <summary>
        /// Message of the last exception caught while parsing.
        /// </summary>
        private string error_msg;
        /// <summary>
        /// Code table for the most recent symbol read; GetCommonReaderData replaces it for each
        /// period, so after a parse it describes the last one.
        /// </summary>
        public OpenWeatherCodes codeclass;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String property)
            {
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
            }

        /// <summary>
        /// Sets both flag pairs to their start state, creates empty lists so they are not null
        /// before any request, and picks the units parameter from ModMain.MinitTemperBrit.
        /// </summary>
        public OpenForecast()
            {
            openWeatherOk = true;
            openWeatherKo = false;
            OpenForecastList = new ObservableCollection<OpenForecastPeriod>();
            hourWeatherOk = true;
            hourWeatherKo = false;
            HoursWeatherList = new ObservableCollection<OpenHoursCollection>();

            if (ModMain.MinitTemperBrit == true)
                {typeUnits += "imperial";}
            else
                {typeUnits += "metric";}
            }
        
        /// <summary>
        /// Requests the daily forecast and parses it in the same call; because the method is async
        /// void, callers cannot await it and must watch the flags or OpenForecastList.
        /// </summary>
        public async void GetForecastWeather()
            {
            // Commas become dots so coordinates stored with a comma decimal separator still form a
            // valid query; for example "45,46" becomes "45.46".
            string latlon = "lat=" + ModMain.loc_Latitude.Replace(",", ".") + "&lon=" + ModMain.loc_Longitud.Replace(",", ".");
            // Order with metric units: daily base, lat=…&lon=…, &cnt=15, &mode=xml, the language
            // fragment, &units=metric, then the key fragment.
            string searchquery = forecasRq + latlon + numOfDays + modOutput + wlanguage + typeUnits + weatherKy;
            try{
                WebRequest request = WebRequest.Create(searchquery);
                WebResponse response = await request.GetResponseAsync();
                StreamReader responsedstream = new StreamReader(response.GetResponseStream());
                // ReadStreamBack catches its own exceptions, so parse errors show up as
                // openWeatherKo and do not reach the catch blocks here.
                ReadStreamBack(responsedstream);
                responsedstream.Close();
                response.Close();
                }

            catch (WebException We)
                {
                // Network errors and any other failure end the same way: only the Ko flag is set,
                // and the message is not kept.
                string sms = We.Message;
                openWeatherKo = true;
                }
            catch (Exception e)
                {
                string sms = e.Message;
                openWeatherKo = true;
                }
            }
        
        /// <summary>
        /// Same request-then-parse sequence as GetForecastWeather, sent to the other endpoint
        /// without the count fragment and reporting through the hour flags.
        /// </summary>
        public async void GetOpenHourWeather()
            {
            string latlon = "lat=" + ModMain.loc_Latitude.Replace(",", ".") + "&lon=" + ModMain.loc_Longitud.Replace(",", ".");
            string searchquery = weatherRq + latlon + modOutput + wlanguage + typeUnits + weatherKy;
            try
                {
                WebRequest request = WebRequest.Create(searchquery);
                WebResponse response = await request.GetResponseAsync();
                StreamReader responsedstream = new StreamReader(response.GetResponseStream());
                // ReadHourStream also catches its own exceptions and reports them through
                // hourWeatherKo.
                ReadHourStream(responsedstream);
                responsedstream.Close();
                response.Close();
                }

            catch (WebException We)
                {
                string sms = We.Message;
                hourWeatherKo = true;
                }
            catch (Exception e)
                {
                string sms = e.Message;
                hourWeatherKo = true;
                }
            }
        
        /// <summary>
        /// Parses the daily XML. After moving to the forecast element it reads each time element in
        /// turn, takes its day attribute as the date and lets GetCommonReaderData fill the rest,
        /// which also moves the reader through that element.
        /// </summary>
        void ReadStreamBack(StreamReader streamResult)
            {
            DateTime dt= new DateTime();
            OpenForecastPeriod newPeriod = null;
            // Replaces the collection object instead of clearing it, so anything still holding the
            // previous instance keeps the old periods.
            OpenForecastList = new ObservableCollection<OpenForecastPeriod>();

            try
                {
                // The whole body is read into a string before parsing starts.
                String stringResult = streamResult.ReadToEnd();
                StringReader stringReader = new StringReader(stringResult);
                XmlReader reader = XmlReader.Create(stringReader);

                if (! reader.EOF)
                    {
                    /* Meteo 15 giorni */
                    reader.ReadToDescendant("forecast");
                    // Positions on the first time element; the do-while then reads its attributes
                    // before it tests for a following one.
                    reader.ReadToFollowing("time");
                    do{
                        // Crea il nuovo elemento
                        newPeriod = new OpenForecastPeriod();
                        newPeriod.cwculture = ModMain.cCulture;
                        newPeriod.latitudes = ModMain.geoWeathr.Latitude;
                        newPeriod.longitude = ModMain.geoWeathr.Longitude;
                        newPeriod.data_rqst = DateTime.Now.ToString();
                        // The day attribute goes through Convert.ToDateTime and is reformatted
                        // with ModMain.cultInfo as weekday, day, abbreviated month and year; a
                        // value that cannot be parsed raises FormatException, which is caught
                        // below.
                        reader.MoveToAttribute("day"); dt = Convert.ToDateTime(reader.Value);
                        newPeriod.forecDate = dt.ToString("dddd dd/MMM/yyyy", ModMain.cultInfo);
                        // Dati comuni
                        GetCommonReaderData(reader, ref newPeriod, false);
                        // Nodo finito - Aggiungo all'observcollection
                        OpenForecastList.Add(newPeriod);
                        } 
                    while (reader.ReadToFollowing("time"));
                    //-- Salvato Meteo 15 giorni --
                    ModMain.savedForecastOpen = new ObservableCollection<OpenForecastPeriod>();
                    // The saved copy is a new collection holding the same period objects, so a
                    // later change to a period shows through both lists.
                    foreach (OpenForecastPeriod r in OpenForecastList)
                        { ModMain.savedForecastOpen.Add(r); }
                    ModMain.openWeather = true;
                    //-- Salve in lingua di stampa --
                    string sFile1 = DateTime.Today.ToString("yyyyMMdd") + "OpenForecastPr" + ModMain.loc_Save;
                    // The file name is today's date as yyyyMMdd, then OpenForecastPr, then
                    // ModMain.loc_Save, so each fetch on the same day and location uses the same
                    // name.
                    StorageHelper sh1 = new StorageHelper();
                    sh1.SaveFileObject("BoatPilotMeteo", sFile1, OpenForecastList);
                    openWeatherOk = true;
                    }
                else
                    {
                    // Reached when the reader reports end of input before parsing starts.
                    openWeatherKo = true;
                    }
                }
            catch (FormatException fe)
                {
                // A bad date or number arrives here as FormatException. Every branch only sets
                // openWeatherKo and records the message, and OpenForecastList keeps the periods
                // added before the failure while ModMain is not updated.
                openWeatherKo = true;
                error_msg = fe.Message;
                }
            catch (WebException ex)
                {
                openWeatherKo = true;
                error_msg = ex.Message;
                }
            catch (Exception e)
                {
                openWeatherKo = true;
                error_msg = e.Message;
                }
            }

        /// <summary>
        /// Parses the hourly XML into day groups. The from attribute of each time element gives the
        /// date and hour, consecutive periods with the same date share one OpenHoursCollection, and
        /// a new group starts whenever the date changes.
        /// </summary>
        void ReadHourStream(StreamReader streamResult)
            {
            DateTime mydte = new DateTime();
            // Date key of the previous period as yyyyMMdd; it is empty before the first period, so
            // the first period never closes a group.
            string currdte = "";
            string cHoura = null;
            int cHour = 0;

            HoursWeatherList = new ObservableCollection<OpenHoursCollection>(); // Crea l'Array
            HoursPeriodsList = new OpenHoursCollection();
            OpenForecastPeriod newPeriod = null;
            try
                {
                String stringResult = streamResult.ReadToEnd();
                StringReader stringReader = new StringReader(stringResult);
                XmlReader reader = XmlReader.Create(stringReader);

                if (!reader.EOF)
                    {
                    /* Meteo 3 ore */
                    reader.ReadToDescendant("forecast");
                    reader.ReadToFollowing("time");
                    do{
                        // Crea il nuovo elemento
                        newPeriod = new OpenForecastPeriod();
                        newPeriod.cwculture = ModMain.cCulture;
                        newPeriod.latitudes = ModMain.geoWeathr.Latitude;
                        newPeriod.longitude = ModMain.geoWeathr.Longitude;
                        newPeriod.data_rqst = DateTime.Now.ToString();
                        reader.MoveToAttribute("from"); string sfrom = reader.Value;
                        reader.MoveToAttribute("to"); string sto = reader.Value;
                        
                        //Prima data
                        mydte = DateTime.Parse(sfrom.Substring(0, 10));
                        //Previsioni giornaliere
                        if (!string.IsNullOrEmpty(currdte.Trim()))
                            {
                            if (mydte.ToString("yyyyMMdd") != currdte)
                                {//c'è dato , lo aggiungo
                                // A group is added when a period with a different date arrives
                                // (the last one after the loop). HoursPeriodsList then starts
                                // afresh for the new day.
                                HoursWeatherList.Add(HoursPeriodsList);
                                // e svuoto  
                                HoursPeriodsList = new OpenHoursCollection();
                                }
                            }
                        // Updated only after the group check, so the comparison always sees the
                        // previous period's date. Example: three periods on one date and then one
                        // on the next date; the fourth differs from currdte, so the group of three
                        // is added before the fourth starts a new group.
                        currdte = mydte.ToString("yyyyMMdd");
                      
                        newPeriod.forecDate = mydte.ToString("dddd dd/MMM/yyyy", ModMain.cultInfo);
                        // Characters 11 and 12 of from are taken as the hour, which assumes the
                        // form yyyy-MM-ddTHH:mm:ss; characters 0 to 9 gave the date above.
                        // Example: "15" gives curr_time for 15:00 in the culture's long time
                        // pattern.
                        cHoura = sfrom.Substring(11, 2);
                        newPeriod.curr_time = Convert.ToDateTime(cHoura + ":00").ToString(ModMain.cultInfo.DateTimeFormat.LongTimePattern);
                        // cHour picks the clock icon below. Hours 1 to 11 and 13 to 23 map to the
                        // same number modulo 12, and 0, 12 and 24 map to 12; for example 15 gives
                        // orologio03. Any other value leaves iconClock empty.
                        cHour = Convert.ToInt32(cHoura);
                        // Ora solare
                        if (cHour == 1 || cHour == 13)
                            newPeriod.iconClock = "orologio01";
                        else if (cHour == 2 || cHour == 14)
                            newPeriod.iconClock = "orologio02";
                        else if (cHour == 3 || cHour == 15)
                            newPeriod.iconClock = "orologio03";
                        else if (cHour == 4 || cHour == 16)
                            newPeriod.iconClock = "orologio04";
                        else if (cHour == 5 || cHour == 17)
                            newPeriod.iconClock = "orologio05";
                        else if (cHour == 6 || cHour == 18)
                            newPeriod.iconClock = "orologio06";
                        else if (cHour == 7 || cHour == 19)
                            newPeriod.iconClock = "orologio07";
                        else if (cHour == 8 || cHour == 20)
                            newPeriod.iconClock = "orologio08";
                        else if (cHour == 9 || cHour == 21)
                            newPeriod.iconClock = "orologio09";
                        else if (cHour == 10 || cHour == 22)
                            newPeriod.iconClock = "orologio10";
                        else if (cHour == 11 || cHour == 23)
                            newPeriod.iconClock = "orologio11";
                        else if (cHour == 0 || cHour == 12 || cHour == 24)
                            newPeriod.iconClock = "orologio12";

                        // Dati comuni
                        GetCommonReaderData(reader, ref newPeriod, true);

                        // Ora del giorno nella notte
                        int HourSunrise = 0;
                        // Sunrise and sunset hours come from ModMain.astroTime as text. A "-"
                        // means no value and falls back to 0 for sunrise and 24 for sunset, so
                        // when both are missing no hour counts as night.
                        if (ModMain.astroTime.sunriseHour == "-")
                            { HourSunrise = 0; }
                        else
                            {
                            // Only the hour counts: a sunrise at 06:45 gives 6.
                            HourSunrise = Convert.ToInt32(Convert.ToDateTime(ModMain.astroTime.sunriseHour).ToString("HH"));
                            }
                        int HourSunsets = 0;
                        if (ModMain.astroTime.sunsetsHour == "-")
                            { HourSunsets = 24; }
                        else
                            {
                            HourSunsets = Convert.ToInt32(Convert.ToDateTime(ModMain.astroTime.sunsetsHour).ToString("HH"));
                            }
                        // The comparisons are strict, so both boundary hours count as day.
                        // Example: with sunrise 6 and sunset 20, hours 3 and 21 get _night and
                        // hours 6 and 20 do not. The suffix is appended to the iconStrng set by
                        // GetCommonReaderData, so that call must stay before this step.
                        if (cHour < HourSunrise || cHour > HourSunsets)
                            { newPeriod.iconStrng += "_night"; }
                        // Aggiungo il nodo alla collection [giornaliera]
                        HoursPeriodsList.dateofday = mydte.ToString("dddd", ModMain.cultInfo);
                        // dateofday is overwritten with the same weekday by every period of the
                        // group.
                        HoursPeriodsList.HoursWeathr.Add(newPeriod);
                        } 
                    while (reader.ReadToFollowing("time"));
                    // Adds the last group, which no later date change would close.
                    HoursWeatherList.Add(HoursPeriodsList);
                    //-- Saved Meteo 3 ore --
                    ModMain.savedWeathersOpen = new ObservableCollection<OpenHoursCollection>();
                    // As in the daily case, the saved collection is new but shares the same group
                    // objects.
                    foreach (OpenHoursCollection r in HoursWeatherList )
                        { ModMain.savedWeathersOpen.Add(r); }
                    ModMain.openHours = true;
                    //Salvataggio in lingua di stampa 
                    string sFile1 = DateTime.Today.ToString("yyyyMMdd") + "HoursWeatherList" + ModMain.loc_Save;
                    // Saved under today's date as yyyyMMdd, then HoursWeatherList, then
                    // ModMain.loc_Save.
                    StorageHelper sh1 = new StorageHelper();
                    sh1.SaveFileObject("BoatPilotMeteo", sFile1, HoursWeatherList);

                    hourWeatherOk = true;
                    }
                else
                    {
                    hourWeatherKo = true;
                    }
                }
            catch (FormatException fe)
                {
                // On failure HoursWeatherList keeps the groups closed so far, the open group is
                // not added, and ModMain is not updated.
                hourWeatherKo = true;
                error_msg = fe.Message;
                }
            catch (WebException ex)
                {
                hourWeatherKo = true;
                error_msg = ex.Message;
                }
            catch (Exception e)
                {
                hourWeatherKo = true;
                error_msg = e.Message;
                }
            }

         /// <summary>
         /// Reads the fields that both parsers share from the current time element, moving forward
         /// through symbol, precipitation, windDirection, windSpeed, temperature, pressure,
         /// humidity and clouds. ReadToFollowing only moves forward, so the calls must stay in the
         /// order these elements have in the response. hoursData picks the temperature attribute
         /// and which Ko flag an error sets. Errors are caught here, so the caller still adds the
         /// partly filled period.
         /// </summary>
         void GetCommonReaderData (XmlReader reader, ref OpenForecastPeriod newPeriod, bool hoursData)
            {
            int codeIcon = 0;
            double cWspeed = 0;
            double rPressiom = 0;
            string ss = "";
            string timetxt = "";
            try
                {
                // State of the weather
                reader.ReadToFollowing("symbol");
                reader.MoveToAttribute("number"); 
                // The symbol number builds a new OpenWeatherCodes, which supplies the icon and the
                // key of the localized text; for example a timeCode of 5 looks up time5.
                codeIcon = Convert.ToInt32(reader.Value);
                codeclass = new OpenWeatherCodes(codeIcon);
                timetxt = "time" + codeclass.timeCode.ToString();
                reader.MoveToAttribute("name"); 
                // An English UI culture keeps the name from the response. Otherwise, when the
                // request language is English, the localized string is loaded, and in every other
                // case the name from the response is used.
                if (ModMain.cCulture.Substring(0, 2) == "en")
                    {
                    newPeriod.time_Text = reader.Value;
                    }
                else if (ModMain.openLang.Trim() == "en")
                    {
                    newPeriod.time_Text = ModUtil.StringLoader(timetxt);
                    }
                else
                    {//it
                    newPeriod.time_Text = reader.Value;
                    }
                // Texts longer than 26 characters are split by ModUtil.DividiTesto into time_Text
                // and time1Text.
                if (newPeriod.time_Text.Length > 26)
                    {
                    string ss1 = newPeriod.time_Text, ss2 = string.Empty;
                    ModUtil.DividiTesto(ref ss1, ref ss2);
                    newPeriod.time_Text = ss1; newPeriod.time1Text = ss2;
                    }

                //Icona meteo
                ss = codeclass.timeIconLight;
                // ReadHourStream may later append _night to this icon name.
                newPeriod.iconStrng = ss;

                // Precipitations
                reader.ReadToFollowing("precipitation");
                reader.MoveToAttribute("value"); ss = reader.Value;
                // An empty value, or an amount under 0.001, leaves precipitm, preciptyp and
                // iRainSnow empty.
                if (ss != string.Empty)
                    {
                    double precip = Convert.ToDouble(ModUtil.ConvertDecimal(ss));
                    if (precip >= 0.001)
                        {
                        reader.MoveToAttribute("type");
                        newPeriod.preciptyp = reader.Value;
                        if (newPeriod.preciptyp == "snow")
                            {
                            // A unit setting starting with f gives inches: the amount is divided
                            // by 25.4 and shown with three decimals, so 2.54 becomes 0.100in/h.
                            // Otherwise the amount is shown unchanged with cm/h for snow or mm/h
                            // for other types, using Chinese unit text for zh-CN.
                            if (ModMain.MinitUnit.Substring(0, 1) == "f")
                                {//in/h
                                ss = (precip / 25.4).ToString("0.000"); newPeriod.precipitm = ss + "in/h";
                                }
                            else
                                {//cm/h
                                ss = precip.ToString("0.000");
                                if (ModMain.cCulture == "zh-CN")
                                    { newPeriod.precipitm = ss + "厘米/小时"; }
                                else
                                    { newPeriod.precipitm = ss + "cm/h"; }
                                }
                            newPeriod.iRainSnow = ModUtil.StringLoader("time026");
                            }
                        else
                            {
                            if (ModMain.MinitUnit.Substring(0, 1) == "f")
                                {//in/h
                                ss = (precip / 25.4).ToString("0.000"); newPeriod.precipitm = ss + "in/h";
                                }
                            else
                                {//mm/h
                                ss = precip.ToString("0.000");
                                if (ModMain.cCulture == "zh-CN")
                                    { newPeriod.precipitm = ss + "毫米/小时"; }
                                else
                                    { newPeriod.precipitm = ss + "mm/h"; }
                                }
                            newPeriod.iRainSnow = ModUtil.StringLoader("time025");
                            }
                        }
                    }

                // Windspeed and gusts
                reader.ReadToFollowing("windDirection");
                reader.MoveToAttribute("deg"); ss = reader.Value;
                if (ss != string.Empty)
                    {
                    double Wdeg = Convert.ToDouble(ModUtil.ConvertDecimal(ss));
                    ss = ModUtil.DegreeConvert(Wdeg, "0");
                    newPeriod.windDirez = ModUtil.WindDisplay(ModUtil.Deg2rad(Wdeg));
                    }
                // With a degree value, windDegre holds its converted text and windDirez comes from
                // ModUtil.WindDisplay of the value in radians. Without one, ss is empty here, so
                // windDegre stays empty and windDirez falls back to the code attribute.
                newPeriod.windDegre = ss;
                    reader.MoveToAttribute("code");
                    if (newPeriod.windDirez == string.Empty)
                        newPeriod.windDirez = reader.Value;
                reader.MoveToAttribute("name"); newPeriod.windDrNam = reader.Value;
                reader.ReadToFollowing("windSpeed");
                // Example: 10 mps times 1.9438 is 19.438, which is shown as 19.4N.
                reader.MoveToAttribute("mps"); cWspeed = Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value)); cWspeed = (cWspeed * 1.9438); //to knots
                newPeriod.windSpeed = cWspeed.ToString("0.0") + "N";
                reader.MoveToAttribute("name"); newPeriod.windSpNam = reader.Value;
                
                // Temperature
                reader.ReadToFollowing("temperature");
                // Values are not converted; only the °F or °C label follows MinitTemperBrit, the
                // flag that chose the request units. Hourly data reads the value attribute and
                // daily data reads day, while max and min are read in both cases and rounded to
                // whole degrees.
                if (ModMain.MinitTemperBrit == true)
                    {
                    if (hoursData == true)
                        reader.MoveToAttribute("value");
                    else
                        reader.MoveToAttribute("day");
                    newPeriod.curr_temp = Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value)).ToString("0") + "°F";
                    reader.MoveToAttribute("max"); newPeriod.temperMax = "Max: " + Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value)).ToString("0") + "°F";
                    reader.MoveToAttribute("min"); newPeriod.temperMin = "Min: " + Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value)).ToString("0") + "°F";
                    }
                else
                    {
                    if (hoursData == true)
                        reader.MoveToAttribute("value");
                    else
                        reader.MoveToAttribute("day");
                    newPeriod.curr_temp = Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value)).ToString("0") + "°C";
                    reader.MoveToAttribute("max"); newPeriod.temperMax = "Max: " + Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value)).ToString("0") + "°C";
                    reader.MoveToAttribute("min"); newPeriod.temperMin = "Min: " + Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value)).ToString("0") + "°C";
                    }
                // Other conditions
                reader.ReadToFollowing("pressure");
                reader.MoveToAttribute("unit"); string sUnit = reader.Value;
                // Pressure is rounded to a whole number and shown with the unit attribute from the
                // response.
                reader.MoveToAttribute("value"); rPressiom = Convert.ToDouble(ModUtil.ConvertDecimal(reader.Value));
                newPeriod.pressione = "P: " + rPressiom.ToString("0") + " " + sUnit;
                reader.ReadToFollowing("humidity");
                // Humidity and cloud cover are copied as text with a percent sign added.
                reader.MoveToAttribute("value"); newPeriod.humidityv = "H: " + reader.Value + "%";
                reader.ReadToFollowing("clouds");
                reader.MoveToAttribute("all"); newPeriod.copertura = reader.Value + "%";
                }
            catch (Exception e)
                {
                // hoursData decides which request is marked as failed.
                if (hoursData == true)
                    hourWeatherKo = true;
                else 
                    openWeatherKo = true;
                error_msg = e.Message;
                }
            }//Fine
        }//Fine
    }//Fine
