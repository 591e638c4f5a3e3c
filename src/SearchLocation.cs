/*
 * Looks up places by name through the Google Geocoding XML service and turns each returned result
 * into a SearchedLoc in LocationList. GetLocations builds the request from ModMain.loc_Name,
 * ModMain.loc_Ctry and ModMain.googleKey, awaits the response, and hands the reader to
 * ReadStreamGoogle, which walks the XML forward in one pass. The outcome is reported through state
 * rather than a return value: Location_Ok after a full parse, Location_Ko on failure, with
 * error_msg set when an exception was caught. Because GetLocations is async void, callers cannot
 * await it and must watch these flags and the collection instead.
 */
using System;
using System.Net;
using System.IO;
using System.Collections.ObjectModel;
using System.Xml;

namespace MelraRen
{
    //Used to search for location by name

    class SearchLocation
    {
        /// <summary>
        /// Cleared and refilled by ReadStreamGoogle, raising a change notification for each Clear
        /// and Add.
        /// </summary>
        public ObservableCollection<SearchedLoc> LocationList { get; set; }
        /// <summary>
        /// Ok and Ko are separate flags, so both being false means no outcome yet; only the
        /// constructor sets them back to false.
        /// </summary>
        public bool Location_Ok { get; set; }
        public bool Location_Ko { get; set; }
        /// <summary>
        /// Stays unchanged when the failure is a non-OK status or an empty reader, since those
        /// paths set only Location_Ko.
        /// </summary>
        public String error_msg;

        /// <summary>
        /// Ends with "address=" so the encoded address text can be appended directly.
        /// </summary>
        private String geocodeRq = "https://maps.googleapis.com/maps/api/geocode/xml?address=";

        public SearchLocation()
        {
            LocationList = new ObservableCollection<SearchedLoc>();

            Location_Ok = false;
            Location_Ko = false;
        }

        public async void GetLocations()
        {
            String reqStr;

            reqStr = ModMain.loc_Name;
            // With loc_Name "Paris" and loc_Ctry "FR" the address becomes "Paris,FR", which is
            // then encoded as "Paris%2CFR"; an empty country leaves the name alone.
            if (ModMain.loc_Ctry.Length > 0)
            {
                reqStr = reqStr + "," + ModMain.loc_Ctry;
            }
            // The address text is URL encoded, and ModMain.googleKey is appended directly after
            // it.
            reqStr = geocodeRq + Uri.EscapeDataString(reqStr) + ModMain.googleKey;


            try
            {
                WebRequest wr = WebRequest.Create(reqStr);

                // Control returns to the caller here, so the flags are set only after the response
                // arrives.
                WebResponse result = await wr.GetResponseAsync();
                Stream stream = result.GetResponseStream();
                StreamReader streamResult = new StreamReader(stream);

                ReadStreamGoogle(streamResult);

                streamResult.Close();
                result.Close();
            }
            catch (WebException ex)
            {
                error_msg = ex.Message;
                Location_Ko = true;
            }
            catch (Exception e2)
            {
                error_msg = e2.Message;
                Location_Ko = true;
            }
        }

        //Read the response from Google and build the list of locations
        private void ReadStreamGoogle(StreamReader streamResult)
        {
            SearchedLoc myLoc = null;
            String resXml, line, locAdmin;

            try
            {
                // The whole body is read into a string before any XML parsing starts.
                XmlReader xmlReader = XmlReader.Create(new StringReader(streamResult.ReadToEnd()));

                // Cleared before the status check, so a failed search leaves no stale results.
                LocationList.Clear();

                if (xmlReader.EOF)
                {
                    Location_Ko = true;
                    return;
                }

                // The status element is read before any result; a value other than "OK", such as
                // "ZERO_RESULTS", marks failure.
                xmlReader.ReadToFollowing("status");
                resXml = xmlReader.ReadElementContentAsString();

                if (resXml == "OK")
                {
                    xmlReader.ReadToFollowing("result");
                    do
                    {
                        // The subtree reader confines each search below to the current result
                        // element.
                        XmlReader xSub = xmlReader.ReadSubtree();

                        locAdmin = "";
                        myLoc = new SearchedLoc();

                        //Full address
                        xSub.ReadToFollowing("formatted_address");
                        myLoc.LocArea = xSub.ReadElementContentAsString();

                        //Location
                        xSub.ReadToFollowing("long_name");
                        // The first long_name belongs to the first address component and becomes
                        // the place name.
                        myLoc.LocName = xSub.ReadElementContentAsString();

                        //get area
                        xSub.ReadToFollowing("type");
                        line = xSub.ReadElementContentAsString();

                        // A locality's long name is kept in locAdmin and used as the region only
                        // if the next type is administrative_area_level_1.
                        if (line == "locality" )
                        {
                            xSub.ReadToFollowing("long_name");
                            locAdmin = xSub.ReadElementContentAsString();
                            xSub.ReadToFollowing("type");
                            line = xSub.ReadElementContentAsString();
                        }

                        // Levels 5, 4 and 3 are checked in descending order, so a run of them is
                        // stepped over one component at a time until a later type is reached.
                        if (line == "administrative_area_level_5")
                        {
                            //Skipped
                            xSub.ReadToFollowing("long_name");
                            xSub.ReadToFollowing("type");
                            line = xSub.ReadElementContentAsString();
                        }

                        if (line == "administrative_area_level_4")
                        {
                            //Skipped
                            xSub.ReadToFollowing("long_name");
                            xSub.ReadToFollowing("type");
                            line = xSub.ReadElementContentAsString();
                        }

                        if (line == "administrative_area_level_3")
                        {
                            //Skipped
                            xSub.ReadToFollowing("long_name");
                            xSub.ReadToFollowing("type");
                            line = xSub.ReadElementContentAsString();
                        }

                        // The next long_name after the level 2 name is stored as LocCountry,
                        // whatever component it belongs to.
                        if (line == "administrative_area_level_2")
                        {
                            xSub.ReadToFollowing("long_name");
                            myLoc.LocRegion = xSub.ReadElementContentAsString();

                            xSub.ReadToFollowing("long_name");
                            myLoc.LocCountry = xSub.ReadElementContentAsString();
                        }
                        else if (line == "administrative_area_level_1")
                        {
                            myLoc.LocRegion = locAdmin;

                            xSub.ReadToFollowing("long_name");
                            myLoc.LocCountry = xSub.ReadElementContentAsString();
                        }
                        else if (line != null)
                        {
                            // For any other type the region is left empty and the following
                            // short_name becomes LocCountry; on error, results already added stay
                            // in the list and Location_Ok stays false.
                            try
                            {
                                //Larger entity
                                xSub.ReadToFollowing("long_name");
                                myLoc.LocRegion = "";

                                xSub.ReadToFollowing("short_name");
                                myLoc.LocCountry = xSub.ReadElementContentAsString();
                            } catch (Exception e)
                            {
                                Location_Ko = true;
                                return;
                            }
                        }

                        //Location
                        xSub.ReadToFollowing("location");

                        //Location Lat, Lon
                        xSub.ReadToFollowing("lat");
                        myLoc.LocLatitude = ModUtil.ConvertDecimal(xSub.ReadElementContentAsString());

                        xSub.ReadToFollowing("lng");
                        myLoc.LocLongitud = ModUtil.ConvertDecimal(xSub.ReadElementContentAsString());

                        // Added only after all its fields are read, so an exception part-way never
                        // adds a half-filled entry.
                        LocationList.Add(myLoc);

                    } while (xmlReader.ReadToFollowing("result"));
                    // Set only once every result has been parsed.
                    Location_Ok = true;
                }
                else
                {
                    Location_Ko = true;
                }

            }catch (FormatException ef)
            {
                // Any exception part-way through the loop leaves the results already added in
                // LocationList.
                Location_Ko = true;
                error_msg = ef.Message;
            }
            catch (WebException ex)
            {
                Location_Ko = true;
                error_msg = ex.Message;
            }
            catch (Exception exx)
            {
                Location_Ko = true;
                error_msg = exx.Message;
            }
        }
    }
}
