/*
 * Maps a selection code to the datum choices offered for it, returning results through three ref
 * arrays rather than a return value. Region codes "01" to "21" yield a pair of parallel arrays:
 * datum identifiers and display descriptions, where index i of one belongs with index i of the
 * other. Code "03" is a two-level case. It also fills datumCode with sub-codes, and each sub-code
 * is itself a case label later in the same switch, so a caller resolves it with a second call.
 * Every call first clears all three outputs, so a code with no case leaves them all null.
 */
namespace MelraRen
{
    partial class GeoDatum
    {
        /// <summary>
        /// The three arrays are passed by ref, so whatever the caller held in them is replaced, not
        /// added to. Each matching case allocates new arrays on every call, so a caller may edit or
        /// sort the results without affecting later calls. Matching is the plain C# string switch,
        /// which is exact and case-sensitive: "usa-al" or "1" match nothing and fall through to the
        /// all-null result.
        /// </summary>
        public static void Load_DatumCode(string code, ref string[] datumlist, ref string[] datumdesc, ref string[] datumCode)
        {
            // The reset is needed because most cases assign only datumlist and datumdesc. Without
            // it, a datumCode array left in the caller's variable by an earlier "03" call would
            // survive a later call for, say, "07", and would look like a sub-code list for France.
            datumCode = null;
            // For a null code, or any string without a case below, no assignment follows these
            // resets. The caller then gets three nulls and must check for null before reading
            // Length or indexing.
            datumlist = null;
            datumdesc = null;
            // There is no default branch, so the null outputs set above are the only result for
            // unknown codes.
            switch (code)
            {
                // Both arrays hold 12 entries and pair by position. For example, datumlist[3]
                // "ED50-D" goes with datumdesc[3] "Europe 1950 - Portugal/Spain". Inserting an
                // entry into only one of the two arrays would shift every later pairing by one.
                case "01":  //ESPANA
                    datumlist = new string[] { "ED50-A", "ED50-B", "ED50-C", "ED50-D", "ED50-F", "ED50-H", "ED50-I", "ED50-J", "ED50-N", "ED50-S", "ED79", "ED87" };
                    datumdesc = new string[] { "Wetern Europe 1950", "Europe 1950 - Greece", "Europe 1950 - Norway/Finland", "Europe 1950 - Portugal/Spain", "Europe 1950 - Egypt", "Europe 1950 - Iran", "Europe 1950 - Sardinia", "Europe 1950 - Sicily", "Europe 1950 - Yugoslavia", "Europe 1950 - Middle East", "Europe 1979", "Europe 1987" };
                    break;
                case "02": //ITALIA
                    // Four entries. The first two and the last two share zone numbers and differ
                    // only by the "d" suffix on the identifier, so the description at the same
                    // index is what tells them apart on screen.
                    datumlist = new string[] { "ROMA40-1d", "ROMA40-2d", "ROMA40-1", "ROMA40-2" };
                    datumdesc = new string[] { "Gauss Boaga zona 1 EPSG 26591 (deprecata)", "Gauss Boaga zona 2 EPSG 26592 (deprecata)", "Italy 1940 - Gauss Boaga zona 1 EPSG 3003", "Italy 1940 - Gauss Boaga zona 2 EPSG 3004" };
                    break;
                case "03": //ESTADOS UNIDOS
                    // This is the only place datumCode is filled. Each string here is also a case
                    // label further down; for example, datumCode[5] "USA-CA" leads to the
                    // California case with 13 entries. Adding a state means adding its sub-code
                    // here, the same string at the same index in datumlist, its text at that index
                    // in datumdesc, and a matching case label below. A sub-code without a case
                    // would give three nulls on the follow-up call.
                    datumCode = new string[] { "GEN-USA", "USA-AL", "USA-AR", "USA-AZ", "USA-AK", "USA-CA", "USA-CO", "USA-CT", "USA-DE", "USA-FL", "USA-GA", "USA-HI", "USA-ID", "USA-IL", "USA-IN", "USA-IA", "USA-KS", "USA-KY", "USA-LA", "USA-ME", "USA-MD", "USA-MA", "USA-MI", "USA-MN", "USA-MS", "USA-MO", "USA-MT", "USA-NE", "USA-NV", "USA-NH", "USA-NJ", "USA-NM", "USA-NY", "USA-NC", "USA-ND", "USA-OH", "USA-OK", "USA-OR", "USA-PA", "USA-PR", "USA-RI", "USA-SC", "USA-SD", "USA-TN", "USA-TX", "USA-UT", "USA-VM", "USA-VA", "USA-WA", "USA-WV", "USA-WI", "USA-WY" };
                    // 52 entries, the general "GEN-USA" first, then one per code. The count must
                    // match the 52 descriptions on the next line.
                    datumlist = new string[] { "GEN-USA", "USA-AL", "USA-AR", "USA-AZ", "USA-AK", "USA-CA", "USA-CO", "USA-CT", "USA-DE", "USA-FL", "USA-GA", "USA-HI", "USA-ID", "USA-IL", "USA-IN", "USA-IA", "USA-KS", "USA-KY", "USA-LA", "USA-ME", "USA-MD", "USA-MA", "USA-MI", "USA-MN", "USA-MS", "USA-MO", "USA-MT", "USA-NE", "USA-NV", "USA-NH", "USA-NJ", "USA-NM", "USA-NY", "USA-NC", "USA-ND", "USA-OH", "USA-OK", "USA-OR", "USA-PA", "USA-PR", "USA-RI", "USA-SC", "USA-SD", "USA-TN", "USA-TX", "USA-UT", "USA-VM", "USA-VA", "USA-WA", "USA-WV", "USA-WI", "USA-WY" };
                    // Descriptions follow the sub-code order, which is not alphabetical (Arkansas
                    // sits at 2, before Arizona at 3 and Alaska at 4), so sorting either array
                    // alone breaks the pairing. Traced: index 46 is "USA-VM" with "U.S.A. /
                    // Vermont", and index 39 is "USA-PR" with "U.S.A. / Puerto Rico / Virgin
                    // Islands".
                    datumdesc = new string[] { "U.S.A. North America", "U.S.A. / Alabama", "U.S.A. / Arkansas", "U.S.A. / Arizona", "U.S.A. / Alaska", "U.S.A. / California", "U.S.A. / Colorado", "U.S.A. / Connecticut", "U.S.A. / Delaware", "U.S.A. / Florida", "U.S.A. / Georgia", "U.S.A. / Hawaii", "U.S.A. / Idaho", "U.S.A. / Illinois", "U.S.A. / Indiana", "U.S.A. / Iowa", "U.S.A. / Kansas", "U.S.A. / Kentucky", "U.S.A. / Louisiana", "U.S.A. / Maine", "U.S.A. / Maryland", "U.S.A. / Massachusetts", "U.S.A. / Michigan", "U.S.A. / Minnesota", "U.S.A. / Mississippi", "U.S.A. / Missouri", "U.S.A. / Montana", "U.S.A. / Nebraska", "U.S.A. / Nevada", "U.S.A. / New Hampshire", "U.S.A. / New Jersey", "U.S.A. / New Mexico", "U.S.A. / New York", "U.S.A. / North Carolina", "U.S.A. / North Dakota", "U.S.A. / Ohio", "U.S.A. / Oklahoma", "U.S.A. / Oregon", "U.S.A. / Pennsylvania", "U.S.A. / Puerto Rico / Virgin Islands", "U.S.A. / Rhode Island", "U.S.A. / South Carolina", "U.S.A. / South Dakota", "U.S.A. / Tennessee", "U.S.A. / Texas", "U.S.A. / Utah", "U.S.A. / Vermont", "U.S.A. / Virginia", "U.S.A. / Washington", "U.S.A. / West Virginia", "U.S.A. / Wisconsin", "U.S.A. / Wyoming" };
                    break;
                case "04": //ARGENTINA
                    // Twelve identifiers lettered A to L, each paired by position with one country
                    // or area. For example, index 9 "SAD69-J" goes with "South America 1969 -
                    // Galapagos".
                    datumlist = new string[] { "SAD69-A", "SAD69-B", "SAD69-C", "SAD69-D", "SAD69-E", "SAD69-F", "SAD69-G", "SAD69-H", "SAD69-I", "SAD69-J", "SAD69-K", "SAD69-L" };
                    datumdesc = new string[] { "South America 1969 - Argentina", "South America 1969 - Bolivia", "South America 1969 - Brazil", "South America 1969 - Chile", "South America 1969 - Colombia", "South America 1969 - Ecuador", "South America 1969 - Guyana", "South America 1969 - Paraguay", "South America 1969 - Peru", "South America 1969 - Galapagos", "South America 1969 - Trinidad", "South America 1969 - Venezuela" };
                    break;
                case "05": //FINLANDIA
                    // Five entries, and the digit at the end of each identifier equals the zone
                    // number in the description at the same index.
                    datumlist = new string[] { "KKJ-1", "KKJ-2", "KKJ-3", "KKJ-4", "KKJ-5" };
                    datumdesc = new string[] { "Finland 1966 zone 1", "Finland 1966 zone 2", "Finland 1966 zone 3", "Finland 1966 zone 4", "Finland 1966 zone 5" };
                    break;
                case "06": //RUSIA
                    // Fifteen entries. The suffixes are not uniform: "83" and "95" are followed by
                    // "3D", "CS" and then zone codes. So pair by index only; for example, index 3
                    // "PK42-CS" goes with "Caspian Sea Mercator", and index 4 "PK42-C0" with zone
                    // C0.
                    datumlist = new string[] { "PK42-83", "PK42-95", "PK42-3D", "PK42-CS", "PK42-C0", "PK42-C1", "PK42-C2", "PK42-A1", "PK42-A2", "PK42-A3", "PK42-A4", "PK42-K1", "PK42-K2", "PK42-K3", "PK42-K4" };
                    // These descriptions contain Cyrillic characters, and later cases contain
                    // accented letters ("Bogotà", "Perù"). The source file's encoding must keep
                    // them for the display text to come out as written.
                    datumdesc = new string[] { "Pulkovo (Пулково) 1942(83) / Gauss Kruger", "Pulkovo (Пулково) 1995", "Pulkovo (Пулково) 1942 / 3 degree Gauss Kruger", "Pulkovo (Пулково) 1942 / Caspian Sea Mercator", "Pulkovo (Пулково) 1942 / CS63 zone C0", "Pulkovo (Пулково) 1942 / CS63 zone C1", "Pulkovo (Пулково) 1942 / CS63 zone C2", "Pulkovo (Пулково) 1942 / CS63 zone A1", "Pulkovo (Пулково) 1942 / CS63 zone A2", "Pulkovo (Пулково) 1942 / CS63 zone A3", "Pulkovo (Пулково) 1942 / CS63 zone A4", "Pulkovo (Пулково) 1942 / CS63 zone K1", "Pulkovo (Пулково) 1942 / CS63 zone K2", "Pulkovo (Пулково) 1942 / CS63 zone K3", "Pulkovo (Пулково) 1942 / CS63 zone K4" };
                    break;
                case "07": //FRANCIA
                    // Five entries. The first four share the "NTF" family and the last, index 4
                    // "RGF-93", pairs with the 1993 network description.
                    datumlist = new string[] { "NTF-N", "NTF-C", "NTF-S", "NTFCR", "RGF-93" };
                    datumdesc = new string[] { "NTF France Nord", "NTF Paris / France Centre", "NTF / France Sud", "NTF / Corse", "Reseau Geodesique Francais 1993" };
                    break;
                case "08": //ALEMANIA
                    // Ten entries in two groups of five: "DHZ1" to "DHZ5" at indexes 0 to 4, then
                    // "DHDN-1" to "DHDN-5" at 5 to 9. Index 7 "DHDN-3" pairs with "Gauss-Kruger
                    // zone 3".
                    datumlist = new string[] { "DHZ1", "DHZ2", "DHZ3", "DHZ4", "DHZ5", "DHDN-1", "DHDN-2", "DHDN-3", "DHDN-4", "DHDN-5" };
                    datumdesc = new string[] { "D-Deutsches Hauptdreiecksnetz zone 1", "D-Deutsches Hauptdreiecksnetz zone 2", "D-Deutsches Hauptdreiecksnetz zone 3", "D-Deutsches Hauptdreiecksnetz zone 4", "D-Deutsches Hauptdreiecksnetz zone 5", "Deutsches Hauptdreiecksnetz - Gauss-Kruger zone 1", "Deutsches Hauptdreiecksnetz - Gauss-Kruger zone 2", "Deutsches Hauptdreiecksnetz - Gauss-Kruger zone 3", "Deutsches Hauptdreiecksnetz - Gauss-Kruger zone 4", "Deutsches Hauptdreiecksnetz - Gauss-Kruger zone 5" };
                    break;
                case "09": //DINAMARCA
                    // Four entries, with the identifier digit matching the zone in the description
                    // at the same index.
                    datumlist = new string[] { "DKTM1", "DKTM2", "DKTM3", "DKTM4" };
                    datumdesc = new string[] { "ETRS 1989 zone 1", "ETRS 1989 zone 2", "ETRS 1989 zone 3", "ETRS 1989 zone 4" };
                    break;
                case "10": //INDONESIA
                    // The four identifiers share no common prefix, so only position links them to
                    // their text. For example, index 0 "NEIEZ" goes with "Makassar NEIEZ /
                    // Sulawesi".
                    datumlist = new string[] { "NEIEZ", "MAKJAK", "MAKBAT", "MAKSGR" };
                    datumdesc = new string[] { "Makassar NEIEZ / Sulawesi", "Makassar NEIEZ / Jakarta", "Batavia NEIEZ / Sumatra", "Segara NEIEZ / Gunung Segara" };
                    break;
                case "11": //POLONIA
                    datumlist = new string[] { "PK58-GK", "PK58-P1", "PK58-P2", "PK58-P3", "PK58-P4", "PK58-P5" };
                    datumdesc = new string[] { "Pulkovo 1942(58) / Poland GUGiK-80", "Pulkovo 1942(58) / Poland zone I", "Pulkovo 1942(58) / Poland zone II", "Pulkovo 1942(58) / Poland zone III", "Pulkovo 1942(58) / Poland zone IV", "Pulkovo 1942(58) / Poland zone V" };
                    break;
                case "12": //INDIA
                    // Five entries. The identifier suffix tracks the zone text, so "KLPR-2B" at
                    // index 2 goes with "India zone IIb".
                    datumlist = new string[] { "KLPR-1", "KLPR-2A", "KLPR-2B", "KLPR-3A", "KLPR-4A" };
                    datumdesc = new string[] { "Kalianpur 1975 / India zone I", "Kalianpur 1975 / India zone IIa", "Kalianpur 1975 / India zone IIb", "Kalianpur 1975 / India zone IIIa", "Kalianpur 1975 / India zone IVa" };
                    break;
                case "13": //NUEVA ZELANDA
                    // Three entries for New Zealand.
                    datumlist = new string[] { "NZGD49", "NZ2000", "NZGD00" };
                    datumdesc = new string[] { "New Zealand Map grid 1949", "New Zealand Geodetic Datum 2000", "New Zealand Transverse Mercator 2000" };
                    break;
                case "14": //COSTA RICA-GUATEMALA-NICARAGUA-EL SALVADOR
                    // Seven entries across four countries. The S and N suffixes pair with "Sur"
                    // and "Norte", and El Salvador has a single Lambert entry at index 6.
                    datumlist = new string[] { "OCTP-CRS", "OCTP-CRN", "OCTP-GTS", "OCTP-GTN", "OCTP-NIS", "OCTP-NIN", "OCTP-ESL" };
                    datumdesc = new string[] { "Ocotepeque 1935 / Costa Rica Sur", "Ocotepeque 1935 / Costa Rica Norte", "Ocotepeque 1935 / Guatemala Sur", "Ocotepeque 1935 / Guatemala Norte", "Ocotepeque 1935 / Nicaragua Sur", "Ocotepeque 1935 / Nicaragua Norte", "Ocotepeque 1935 / El Salvador Lambert" };
                    break;
                case "15": //CUBA
                    // Two entries, south first at index 0 and north at index 1.
                    datumlist = new string[] { "CUBA-S", "CUBA-N" };
                    datumdesc = new string[] { "NAD27 Cuba Sur", "NAD27 Cuba Norte" };
                    break;
                case "16": //CANADA
                    // Twelve entries. Alternatives for the same province sit next to each other:
                    // Quebec's NAD27 and NAD83 are at indexes 6 and 7, and New Brunswick's NAD27
                    // and ATS77 are at 8 and 9.
                    datumlist = new string[] { "CAN-AT-AL", "CAN-ST-AL", "ALBERS-BC", "ALBERS-YT", "NAD83-ONT", "NAD83-ONM", "NAD27-QC", "NAD83-QC", "NAD27-NBS", "ATS77-NBS", "NAD83-PES", "ATS77-PES" };
                    datumdesc = new string[] { "NAD83 Canada Atlas Lambert", "NAD83 Statistics Canada Lambert", "NAD83 British Columbia Albers", "NAD83 Yukon Albers", "NAD83 Teranet Ontario Lambert", "NAD83 MNR Ontario Lambert", "NAD27 Quebec", "NAD83 Quebec", "NAD27 / New Brunswick Stereographic", "ATS77 / New Brunswick Stereographic", "NAD83 / Prince Edward Stereographic", "ATS77 / Prince Edward Stereographic" };
                    break;
                case "17": //COLOMBIA
                    // Nine entries: four "BOGOTA-" and five "SIRGAS-". Only "SIRGAS-F" at index 4
                    // lacks a Bogotà counterpart, so matching zones are five apart; "BOGOTA-O" at
                    // 0 and "SIRGAS-O" at 5 both name Colombia Oeste.
                    datumlist = new string[] { "BOGOTA-O", "BOGOTA-B", "BOGOTA-C", "BOGOTA-E", "SIRGAS-F", "SIRGAS-O", "SIRGAS-B", "SIRGAS-C", "SIRGAS-E" };
                    datumdesc = new string[] { "Bogotà 1975 / Colombia Oeste", "Bogotà 1975 / Bogotà zone", "Bogotà 1975 / Este central", "Bogotà 1975 / Colombia Este", "MAGNA-SIRGAS / Colombia Lejano Oeste", "MAGNA-SIRGAS / Colombia Oeste", "MAGNA-SIRGAS / Bogotà zone", "MAGNA-SIRGAS / Este central", "MAGNA-SIRGAS / Colombia Este" };
                    break;
                case "18": //PERU
                    // Three entries ordered west, central, east.
                    datumlist = new string[] { "PSAD56-PEW", "PSAD56-PEC", "PSAD56-PEE" };
                    datumdesc = new string[] { "PSAD56 / Perù Oeste", "PSAD56 / Perù Central", "PSAD56 / Perù Este" };
                    break;
                case "19": //ARGENTINA
                    // Fourteen entries. "POSGAR-1" to "POSGAR-7" sit at indexes 0 to 6 and
                    // "CAMPO-1" to "CAMPO-7" at 7 to 13, so CAMPO-n is found at index n+6; for
                    // example, "CAMPO-4" is at 10.
                    datumlist = new string[] { "POSGAR-1", "POSGAR-2", "POSGAR-3", "POSGAR-4", "POSGAR-5", "POSGAR-6", "POSGAR-7", "CAMPO-1", "CAMPO-2", "CAMPO-3", "CAMPO-4", "CAMPO-5", "CAMPO-6", "CAMPO-7" };
                    datumdesc = new string[] { "POSGAR / Argentina zona 1", "POSGAR / Argentina zona 2", "POSGAR / Argentina zona 3", "POSGAR / Argentina zona 4", "POSGAR / Argentina zona 5", "POSGAR / Argentina zona 6", "POSGAR / Argentina zona 7", "Campo Inchauspe/ zona 1", "Campo Inchauspe/ zona 2", "Campo Inchauspe/ zona 3", "Campo Inchauspe/ zona 4", "Campo Inchauspe/ zona 5", "Campo Inchausp / zona 6", "Campo Inchauspe/ zona 7" };
                    break;
                case "20": //BRASIL
                    // Six unrelated entries with no shared prefix, so the shared index is the only
                    // link between an identifier and its description.
                    datumlist = new string[] { "ARATU", "SAD69-96P", "CHUA", "CORREGO", "SIRGAS", "PSAD56" };
                    datumdesc = new string[] { "Aratu / Brazil", "SAD69(96) / Brazil Polyconic", "Chua", "Corrego Alegre 1970-72", "SIRGAS 2000 / Brazil Mercator", "Provisional South American Datum 1956" };
                    break;
                case "21": //PANAMA
                    // Two entries, Lambert first and the Polyconic projection second.
                    datumlist = new string[] { "PANAMA-L", "PANAMA-P" };
                    datumdesc = new string[] { "Panama Lambert", "Panama-Colon 1911 Polyconic" };
                    break;
                case "GEN-USA": //ESTADOS UNIDOS
                    // Sub-code cases start here. They are reached by passing one of the strings
                    // handed out in datumCode by case "03". None of them sets datumCode, so after
                    // this follow-up call the caller's datumCode is null again; a caller that
                    // still needs the state list must keep its own reference before reusing the
                    // same variable. This case gives three continent-wide entries.
                    datumlist = new string[] { "NAD27-USA", "NAD83-USA", "NAD27-USP" };
                    datumdesc = new string[] { "NAD27 / Albers North America", "NAD83 / Albers North America", "NAD27 / Polyconic North America" };
                    break;
                case "USA-AL": //Alabama
                    // Four entries: the two NAD27 zones first, then the two NAD83 zones in the
                    // same East and West order, so index 1 and index 3 both describe Alabama West.
                    datumlist = new string[] { "NAD27-ALE", "NAD27-ALW", "NAD83-ALE", "NAD3-ALW" };
                    datumdesc = new string[] { "NAD27 / Alabama East", "NAD27 / Alabama West", "NAD83 / Alabama East", "NAD83 / Alabama West" };
                    break;
                case "USA-AR": //Arkansas
                    datumlist = new string[] { "NAD27-ARS", "NAD27-ARN", "NAD83-ARS", "NAD83-ARN" };
                    datumdesc = new string[] { "NAD27 / Arkansas South", "NAD27 / Arkansas North", "NAD83 / Arkansas South", "NAD83 / Arkansas North" };
                    break;
                case "USA-AZ": //Arizona
                    datumlist = new string[] { "NAD27-AZE", "NAD27-AZW", "NAD27-AZC", "NAD83-AZE", "NAD83-AZW", "NAD83-AZC" };
                    datumdesc = new string[] { "NAD27 / Arizona East", "NAD27 / Arizona West", "NAD27 / Arizona Central", "NAD83 / Arizona East", "NAD83 / Arizona West", "NAD83 / Arizona Central" };
                    break;
                case "USA-AK": //Alaska
                    // The largest list, with 22 entries. Each datum has an Albers entry followed
                    // by zones 1 to 10, so NAD83 zone n sits at index n+11. Traced: index 15 is
                    // "NAD83-AK4" with "NAD83 / Alaska zone 4".
                    datumlist = new string[] { "NAD27-AKA", "NAD27-AK1", "NAD27-AK2", "NAD27-AK3", "NAD27-AK4", "NAD27-AK5", "NAD27-AK6", "NAD27-AK7", "NAD27-AK8", "NAD27-AK9", "NAD27-AK10", "NAD83-AKA", "NAD83-AK1", "NAD83-AK2", "NAD83-AK3", "NAD83-AK4", "NAD83-AK5", "NAD83-AK6", "NAD83-AK7", "NAD83-AK8", "NAD83-AK9", "NAD83-AK10" };
                    datumdesc = new string[] { "NAD27 / Alaska Albers", "NAD27 / Alaska zone 1", "NAD27 / Alaska zone 2", "NAD27 / Alaska zone 3", "NAD27 / Alaska zone 4", "NAD27 / Alaska zone 5", "NAD27 / Alaska zone 6", "NAD27 / Alaska zone 7", "NAD27 / Alaska zone 8", "NAD27 / Alaska zone 9", "NAD27 / Alaska zone 10", "NAD83 / Alaska Albers", "NAD83 / Alaska zone 1", "NAD83 / Alaska zone 2", "NAD83 / Alaska zone 3", "NAD83 / Alaska zone 4", "NAD83 / Alaska zone 5", "NAD83 / Alaska zone 6", "NAD83 / Alaska zone 7", "NAD83 / Alaska zone 8", "NAD83 / Alaska zone 9", "NAD83 / Alaska zone 10" };
                    break;
                case "USA-CA": //California
                    datumlist = new string[] { "NAD27-CA1", "NAD27-CA2", "NAD27-CA3", "NAD27-CA4", "NAD27-CA5", "NAD27-CA6", "NAD27-CA7", "NAD83-CA1", "NAD83-CA2", "NAD83-CA3", "NAD83-CA4", "NAD83-CA5", "NAD83-CA6" };
                    datumdesc = new string[] { "NAD27 / California zone I", "NAD27 / California zone II", "NAD27 / California zone III", "NAD27 / California zone IV", "NAD27 / California zone V", "NAD27 / California zone VI", "NAD27 / California zone VII", "NAD83 / California zone 1", "NAD83 / California zone 2", "NAD83 / California zone 3", "NAD83 / California zone 4", "NAD83 / California zone 5", "NAD83 / California zone 6" };
                    break;
                case "USA-CO": //Colorado
                    datumlist = new string[] { "NAD27-CON", "NAD27-COC", "NAD27-COS", "NAD83-CON", "NAD83-COC", "NAD83-COS" };
                    datumdesc = new string[] { "NAD27 / Colorado North", "NAD27 / Colorado Central", "NAD27 / Colorado South", "NAD83 / Colorado North", "NAD83 / Colorado Central", "NAD83 / Colorado South" };
                    break;
                case "USA-CT": //Connecticut
                    datumlist = new string[] { "NAD27-CT", "NAD83-CT" };
                    datumdesc = new string[] { "NAD27 / Connecticut", "NAD83 / Connecticut" };
                    break;
                case "USA-DE": //Delaware
                    datumlist = new string[] { "NAD27-DE", "NAD83-DE" };
                    datumdesc = new string[] { "NAD27 / Delaware", "NAD83 / Delaware" };
                    break;
                case "USA-FL": //Florida
                    datumlist = new string[] { "NAD27-FLE", "NAD27-FLW", "NAD27-FLN", "NAD83-FLE", "NAD83-FLW", "NAD83-FLN" };
                    datumdesc = new string[] { "NAD27 / FLorida East", "NAD27 / FLorida West", "NAD27 / FLorida North", "NAD83 / FLorida East", "NAD83 / FLorida West", "NAD83 / FLorida North" };
                    break;
                case "USA-GA": //Georgia
                    datumlist = new string[] { "NAD27-GAE", "NAD27-GAW", "NAD83-GAE", "NAD83-GAW" };
                    datumdesc = new string[] { "NAD27 / Georgia East", "NAD27 / Georgia West", "NAD83 / Georgia East", "NAD83 / Georgia West" };
                    break;
                case "USA-HI": //Hawaii
                    // Ten entries. The older group here uses the "OLDH" prefix instead of NAD27,
                    // with zones 1 to 5 at indexes 0 to 4 and the NAD83 zones at 5 to 9.
                    datumlist = new string[] { "OLDH-HI1", "OLDH-HI2", "OLDH-HI3", "OLDH-HI4", "OLDH-HI5", "NAD83-HI1", "NAD83-HI2", "NAD83-HI3", "NAD83-HI4", "NAD83-HI5" };
                    datumdesc = new string[] { "Old Hawaiian / Hawaii zone 1", "Old Hawaiian / Hawaii zone 2", "Old Hawaiian / Hawaii zone 3", "Old Hawaiian / Hawaii zone 4", "Old Hawaiian / Hawaii zone 5", "NAD83 / Hawaii zone 1", "NAD83 / Hawaii zone 2", "NAD83 / Hawaii zone 3", "NAD83 / Hawaii zone 4", "NAD83 / Hawaii zone 5" };
                    break;
                case "USA-ID": //Idaho
                    datumlist = new string[] { "NAD27-IDW", "NAD27-IDC", "NAD27-IDE", "NAD83-IDW", "NAD83-IDC", "NAD83-IDE" };
                    datumdesc = new string[] { "NAD27 / Idaho West", "NAD27 / Idaho Central", "NAD27 / Idaho East", "NAD83 / Idaho West", "NAD83 / Idaho Central", "NAD83 / Idaho East" };
                    break;
                case "USA-IL": //Illinois
                    datumlist = new string[] { "NAD27-ILE", "NAD27-ILW", "NAD83-ILE", "NAD83-ILW" };
                    datumdesc = new string[] { "NAD27 / Illinois East", "NAD27 / Illinois West", "NAD83 / Illinois East", "NAD83 / Illinois West" };
                    break;
                case "USA-IN": //Indiana
                    datumlist = new string[] { "NAD27-INE", "NAD27-INW", "NAD83-INE", "NAD83-INW" };
                    datumdesc = new string[] { "NAD27 / Indiana East", "NAD27 / Indiana West", "NAD83 / Indiana East", "NAD83 / Indiana West" };
                    break;
                case "USA-IA": //Iowa
                    datumlist = new string[] { "NAD27-IAN", "NAD27-IAS", "NAD83-IAN", "NAD83-IAS" };
                    datumdesc = new string[] { "NAD27 / Iowa North", "NAD27 / Iowa South", "NAD83 / Iowa North", "NAD83 / Iowa South" };
                    break;
                case "USA-KS": //Kansas
                    datumlist = new string[] { "NAD27-KSN", "NAD27-KSS", "NAD83-KSN", "NAD83-KSS" };
                    datumdesc = new string[] { "NAD27 / Kansas North", "NAD27 / Kansas South", "NAD83 / Kansas North", "NAD83 / Kansas South" };
                    break;
                case "USA-KY": //Kentucky
                    datumlist = new string[] { "NAD27-KYN", "NAD27-KYS", "NAD83-KYN", "NAD83-KYS" };
                    datumdesc = new string[] { "NAD27 / Kentucky North", "NAD27 / Kentucky South", "NAD83 / Kentucky North", "NAD83 / Kentucky South" };
                    break;
                case "USA-LA": //Louisiana
                    datumlist = new string[] { "NAD27-LAN", "NAD27-LAS", "NAD83-LAN", "NAD3-LAS" };
                    datumdesc = new string[] { "NAD27 / Louisiana North", "NAD27 / Louisiana South", "NAD83 / Louisiana North", "NAD83 / Louisiana South" };
                    break;
                case "USA-ME": //Maine
                    datumlist = new string[] { "NAD27-MEE", "NAD27-MEW", "NAD83-MEE", "NAD83-MEW"};
                    datumdesc = new string[] { "NAD27 / Maine East", "NAD27 / Maine West", "NAD83 / Maine East", "NAD83 / Maine West" };
                    break;
                case "USA-MD": //Maryland
                    datumlist = new string[] { "NAD27-MD", "NAD83-MD" };
                    datumdesc = new string[] { "NAD27 / Maryland", "NAD83 / Maryland" };
                    break;
                case "USA-MA": //Massachusetts
                    // This list is grouped by area rather than by datum: Mainland pairs are at
                    // indexes 0 and 1, and Island pairs at 2 and 3. So position alone does not
                    // tell which datum an entry uses.
                    datumlist = new string[] { "NAD27-MAM", "NAD83-MAM", "NAD27-MAI", "NAD83-MAI" };
                    datumdesc = new string[] { "NAD27 / Massachusetts Mainland", "NAD83 / Massachusetts Mainland", "NAD27 / Massachusetts Island", "NAD83 / Massachusetts Island" };
                    break;
                case "USA-MI": //Michigan
                    // The entries alternate NAD27 and NAD83, but the zone names differ within each
                    // pair: index 0 is West and index 1 is North, index 4 is East and index 5 is
                    // South. A caller cannot assume neighbouring entries name the same zone.
                    datumlist = new string[] { "NAD27-MIW", "NAD83-MIN", "NAD27-MIC", "NAD83-MIC", "NAD27-MIE", "NAD83-MIS" };
                    datumdesc = new string[] { "NAD27 / Michigan West", "NAD83 / Michigan North", "NAD27 / Michigan Central", "NAD83 / Michigan Central", "NAD27 / Michigan East", "NAD83 / Michigan South" };
                    break;
                case "USA-MN": //Minnesota
                    // This list is interleaved by zone, so each NAD27 entry is directly followed
                    // by the NAD83 entry for the same zone.
                    datumlist = new string[] { "NAD27-MNN", "NAD83-MNN", "NAD27-MNC", "NAD83-MNC", "NAD27-MNS", "NAD83-MNS" };
                    datumdesc = new string[] { "NAD27 / Minnesota North", "NAD83 / Minnesota North", "NAD27 / Minnesota Central", "NAD83 / Minnesota Central", "NAD27 / Minnesota South", "NAD83 / Minnesota South" };
                    break;
                case "USA-MS": //Mississipi
                    datumlist = new string[] { "NAD27-MSE", "NAD27-MSW", "NAD83-MSE", "NAD83-MSW" };
                    datumdesc = new string[] { "NAD27 / Mississippi East", "NAD27 / Mississippi West", "NAD83 / Mississippi East", "NAD83 / Mississippi West" };
                    break;
                case "USA-MO": //Missouri
                    datumlist = new string[] { "NAD27-MOW", "NAD27-MOC", "NAD27-MOE", "NAD83-MOW", "NAD83-MOC", "NAD83-MOE" };
                    datumdesc = new string[] { "NAD27 / Missouri West", "NAD27 / Missouri Central", "NAD27 / Missouri East", "NAD83 / Missouri West", "NAD83 / Missouri Central", "NAD83 / Missouri East" };
                    break;
                case "USA-MT": //Montana
                    // Three NAD27 zones but a single NAD83 entry for the whole state, giving four
                    // entries in all.
                    datumlist = new string[] { "NAD27-MTN", "NAD27-MTC", "NAD27-MTS", "NAD83-MT-2007" };
                    datumdesc = new string[] { "NAD27 / Montana North", "NAD27 / Montana Central", "NAD27 / Montana South", "NAD83 - NSRS-2007 / Montana "  };
                    break;
                case "USA-NE": //Nebrasica
                    // Two NAD27 zones and one statewide NAD83 entry, giving three entries.
                    datumlist = new string[] { "NAD27-NEN", "NAD27-NES", "NAD83-NE" };
                    datumdesc = new string[] { "NAD27 / Nebraska North", "NAD27 / Nebraska South", "NAD83 / Nebraska " };
                    break;
                case "USA-NV": //Nevada
                    datumlist = new string[] { "NAD27-NVW", "NAD27-NVC", "NAD27-NVE", "NAD83-NVW", "NAD83-NVC", "NAD83-NVE" };
                    datumdesc = new string[] { "NAD27 / Nevada West", "NAD27 / Nevada Central", "NAD27 / Nevada East", "NAD83 / Nevada West", "NAD83 / Nevada Central", "NAD83 / Nevada East" };
                    break;
                case "USA-NH": //New Hampshire
                    datumlist = new string[] { "NAD27-NH", "NAD83-NH" };
                    datumdesc = new string[] { "NAD27 / New Hampshire", "NAD83 / New Hampshire" };
                    break;
                case "USA-NJ": //New Jersey
                    datumlist = new string[] { "NAD27-NJ", "NAD83-NJ" };
                    datumdesc = new string[] { "NAD27 / New Jersey", "NAD83 / New Jersey" };
                    break;
                case "USA-NM": //New Mexico
                    datumlist = new string[] { "NAD27-NME", "NAD27-NMC", "NAD27-NMW", "NAD83-NME", "NAD83-NMC", "NAD83-NMW" };
                    datumdesc = new string[] { "NAD27 / New Mexico East", "NAD27 / New Mexico Central", "NAD27 / New Mexico West", "NAD83 / New Mexico East", "NAD83 / New Mexico Central", "NAD83 / New Mexico West" };
                    break;
                case "USA-NY": //New York
                    // Eight entries. The NAD83 Long Island entry comes first at index 0, ahead of
                    // its NAD27 counterpart at 1. The remaining NAD27 zones follow at 2 to 4 and
                    // the NAD83 zones at 5 to 7.
                    datumlist = new string[] { "NAD83-NYL", "NAD27-NYL", "NAD27-NYW", "NAD27-NYC", "NAD27-NYE", "NAD83-NYW", "NAD83-NYC", "NAD3-NYE" };
                    datumdesc = new string[] { "NAD83 / New York Long Island", "NAD27 / New York Long Island", "NAD27 / New York West", "NAD27 / New York Central", "NAD27 / New York East", "NAD83 / New York West", "NAD83 / New York Central", "NAD83 / New York East" };
                    break;
                case "USA-NC": //North Carolina
                    datumlist = new string[] { "NAD27-NC", "NAD83-NC" };
                    datumdesc = new string[] { "NAD27 / North Carolina", "NAD83 / North Carolina" };
                    break;
                case "USA-ND": //North Dakota
                    datumlist = new string[] { "NAD27-NDN", "NAD27-NDS", "NAD83-NDN", "NAD83-NDS" };
                    datumdesc = new string[] { "NAD27 / North Dakota North", "NAD27 / North Dakota South", "NAD83 / North Dakota North", "NAD83 / North Dakota South" };
                    break;
                case "USA-OH": //Ohio
                    datumlist = new string[] { "NAD27-OHN", "NAD27-OHS", "NAD83-OHN", "NAD83-OHS" };
                    datumdesc = new string[] { "NAD27 / Ohio North", "NAD27 / Ohio South", "NAD83 / Ohio North", "NAD83 / Ohio South" };
                    break;
                case "USA-OK": //Oklahoma
                    datumlist = new string[] { "NAD27-OKN", "NAD27-OKS", "NAD83-OKN", "NAD83-OKS" };
                    datumdesc = new string[] { "NAD27 / Oklahoma North", "NAD27 / Oklahoma South", "NAD83 / Oklahoma North", "NAD83 / Oklahoma South" };
                    break;
                case "USA-OR": //Oregon
                    datumlist = new string[] { "NAD27-ORN", "NAD27-ORS", "NAD83-ORN", "NAD83-ORS" };
                    datumdesc = new string[] { "NAD27 / Oregon North", "NAD27 / Oregon South", "NAD83 / Oregon North", "NAD83 / Oregon South" };
                    break;
                case "USA-PA": //Pennsylvania
                    datumlist = new string[] { "NAD27-PAN", "NAD27-PAS", "NAD83-PAN", "NAD83-PAS" };
                    datumdesc = new string[] { "NAD27 / Pennsylvania North", "NAD27 / Pennsylvania South", "NAD83 / Pennsylvania North", "NAD83 / Pennsylvania South" };
                    break;
                case "USA-PR": //Puerto Rico
                    // This is the only case with a one-element list, so a caller building a choice
                    // from these results cannot assume there are at least two options.
                    datumlist = new string[] { "NAD83-PR" };
                    datumdesc = new string[] { "NAD83 / Puerto Rico & Virging Islands" };
                    break;
                case "USA-RI": //Rhode Island
                    datumlist = new string[] { "NAD27-RI", "NAD83-RI" };
                    datumdesc = new string[] { "NAD27 / Rhode Island", "NAD83 / Rhode Island" };
                    break;
                case "USA-SC": //South Carolina
                    // Two NAD27 zones and one statewide NAD83 entry, giving three entries.
                    datumlist = new string[] { "NAD27-SCN", "NAD27-SCS", "NAD83-SC" };
                    datumdesc = new string[] { "NAD27 / South Carolina North", "NAD27 / South Carolina South", "NAD83 / South Carolina" };
                    break;
                case "USA-SD": //South Dakota
                    datumlist = new string[] { "NAD27-SDN", "NAD27-SDS", "NAD83-SDN", "NAD83-SDS" };
                    datumdesc = new string[] { "NAD27 / South Dakota North", "NAD27 / South Dakota South", "NAD83 / South Dakota North", "NAD83 / South Dakota South" };
                    break;
                case "USA-TN": //Tennessee
                    datumlist = new string[] { "NAD27-TN", "NAD83-TN" };
                    datumdesc = new string[] { "NAD27 / Tennessee", "NAD83 / Tennessee" };
                    break;
                case "USA-TX": //Texas
                    // Ten entries. Zones 1 to 5 of each datum pair with the descriptions in North
                    // to South order, so "NAD83-TX3" at index 7 goes with "NAD83 / Texas Central".
                    datumlist = new string[] { "NAD27-TX1", "NAD27-TX2", "NAD27-TX3", "NAD27-TX4", "NAD27-TX5", "NAD83-TX1", "NAD83-TX2", "NAD83-TX3", "NAD83-TX4", "NAD83-TX5" };
                    datumdesc = new string[] { "NAD27 Texas North", "NAD27 Texas North Central", "NAD27 Texas Central", "NAD27 Texas South Central", "NAD27 Texas South", "NAD83 / Texas North", "NAD83 / Texas North Central", "NAD83 / Texas Central", "NAD83 / Texas South Central", "NAD83 / Texas South" };
                    break;
                case "USA-UT": //Utah
                    datumlist = new string[] { "NAD27-UTN", "NAD27-UTC", "NAD27-UTS", "NAD83-UTN", "NAD83-UTC", "NAD83-UTS" };
                    datumdesc = new string[] { "NAD27 / Utah North", "NAD27 / Utah Central", "NAD27 / Utah South", "NAD83 / Utah North", "NAD83 / Utah Central", "NAD83 / Utah South" };
                    break;
                case "USA-VM": //Vermont
                    datumlist = new string[] { "NAD27-VM", "NAD83-VM" };
                    datumdesc = new string[] { "NAD27 / Vermont", "NAD83 / Vermont" };
                    break;
                case "USA-VA": //Virginia
                    datumlist = new string[] { "NAD27-VAN", "NAD27-VAS", "NAD83-VAN", "NAD83-VAS" };
                    datumdesc = new string[] { "NAD27 / Virginia North", "NAD27 / Virginia South", "NAD83 / Virginia North", "NAD83 / Virginia South" };
                    break;
                case "USA-WA": //Washington
                    datumlist = new string[] { "NAD27-WAN", "NAD27-WAS", "NAD83-WAN", "NAD83-WAS" };
                    datumdesc = new string[] { "NAD27 / Washington North", "NAD27 / Washington South", "NAD83 / Washington North", "NAD83 / Washington South" };
                    break;
                case "USA-WV": //West Virginia
                    datumlist = new string[] { "NAD27-WVN", "NAD27-WVS", "NAD83-WVN", "NAD83-WVS" };
                    datumdesc = new string[] { "NAD27 / West Virginia North", "NAD27 / West Virginia South", "NAD83 / West Virginia North", "NAD83 / West Virginia South" };
                    break;
                case "USA-WI": //Wisconsin
                    datumlist = new string[] { "NAD27-WIN", "NAD27-WIC", "NAD27-WIS", "NAD83-WIN", "NAD83-WIC", "NAD83-WIS" };
                    datumdesc = new string[] { "NAD27 / Wisconsin North", "NAD27 / Wisconsin Central", "NAD27 / Wisconsin South", "NAD83 / Wisconsin North", "NAD83 / Wisconsin Central", "NAD83 / Wisconsin South" };
                    break;
                case "USA-WY": //Wyoming
                    // Eight entries, four per datum, ordered West, West Central, East Central,
                    // East. For example, index 1 "NAD27WYWC" pairs with "NAD27 / Wyoming West
                    // Central", and index 6 "NAD83WYEC" with "NAD83 / Wyoming East Central".
                    datumlist = new string[] { "NAD27-WYW", "NAD27WYWC", "NAD27WYEC", "NAD27-WYE", "NAD83-WYW", "NAD83WYWC", "NAD83WYEC", "NAD83-WYE" };
                    datumdesc = new string[] { "NAD27 / Wyoming West", "NAD27 / Wyoming West Central", "NAD27 / Wyoming East Central", "NAD27 / Wyoming East", "NAD83 / Wyoming West", "NAD83 / Wyoming West Central", "NAD83 / Wyoming East Central", "NAD83 / Wyoming East" };
                    break;
            }
        }
    }
}
