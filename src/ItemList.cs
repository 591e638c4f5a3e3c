/*
 * Holds two route strings and a flag, which start as empty strings and false.
 */
namespace MelraRen
{
    public class ItemList
    {
		public string NameRoute { get; set; }
		public string NoteRoute { get; set; }
		public bool OnRealRoute { get; set; }

		public ItemList()
        {
			this.OnRealRoute = false; // sets to non-real mode
			this.NameRoute = string.Empty;
			this.NoteRoute = string.Empty;
		}

    }
}
