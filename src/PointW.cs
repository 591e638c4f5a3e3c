/*
 * Holds a point as three doubles, Z, X and Y, in constructor order, and prints them
 * comma-separated in that same order.
 */
namespace MelraRen
{
    public class PointW
    {
        public PointW()
        {
        }
        public PointW(double Z, double X, double Y)
        {
            this.Z = Z;
            this.X = X;
            this.Y = Y;
        }
        public double Z { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        public override string ToString()
        {
            return Z.ToString() + "," + X.ToString() + "," + Y.ToString();
        }
    }
}
