namespace MelraRen
{
    /// <summary>
    /// A pager page that reloads its data when the pager adapter asks for its position after
    /// NotifyDataSetChanged.
    /// </summary>
    public interface IUpdateable
    {
        void Update();
    }
}
