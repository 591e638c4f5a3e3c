namespace MelraRen
{
    /// <summary>
    /// What the trip data pager shows: the number of pages and their titles. The sensor page is
    /// the third, so NumPages is 3 only when the phone has a temperature, humidity or pressure
    /// sensor.
    /// </summary>
    public class DataClass
    {
        public int NumPages { get; set; }
        public string[] Title { get; set; }
    }
}
