namespace SelbeBex.ColorConversion
{
    /// <summary>
    /// Represents a CIE XYZ color value.
    /// </summary>
    public struct CIEXYZ
    {
        /// <summary>
        /// Represents an uninitialized struct.
        /// </summary>
        public static readonly CIEXYZ Empty = new CIEXYZ();
        /// <summary>
        /// Represents the CIE D65 white reference as a static struct
        /// </summary>
        public static readonly CIEXYZ D65 = new CIEXYZ(0.9505, 1, 1.089);

        /// <summary>
        /// Each component is kept between 0 and the D65 white value: X up to 0.9505, Y up to 1, Z
        /// up to 1.089. new CIEXYZ(1.2, -0.1, 0.5) stores (0.9505, 0, 0.5).
        /// </summary>
        private double x;
        private double y;
        private double z;

        //Compares two CIEXYZ structures.

        public static bool operator ==(CIEXYZ item1, CIEXYZ item2)
        {
            // Exact double comparison. Empty equals (0, 0, 0).
            return item1.X == item2.X &&
                item1.Y == item2.Y &&
                item1.Z == item2.Z;
        }

        //Compares two CIEXYZ structures.

        public static bool operator !=(CIEXYZ item1, CIEXYZ item2)
        {
            return item1.X != item2.X ||
                item1.Y != item2.Y ||
                item1.Z != item2.Z;
        }

        /// <summary>
        /// X coordinate
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = (value > 0.9505) ? 0.9505 : ((value < 0) ? 0 : value); }
        }
        /// <summary>
        /// Y coordinate
        /// </summary>
        public double Y
        {
            get { return y; }
            set { y = (value > 1) ? 1 : ((value < 0) ? 0 : value); }
        }
        /// <summary>
        /// Z coordinate
        /// </summary>
        public double Z
        {
            get { return z; }
            set { z = (value > 1.089) ? 1.089 : ((value < 0) ? 0 : value); }
        }
        /// <summary>
        /// Creates a new instance of the CIEXYZ class.
        /// </summary>
        /// <param name="x">The X value for the new CIEXYZ.</param>
        /// <param name="y">The Y value for the new CIEXYZ.</param>
        /// <param name="z">The Z value for the new CIEXYZ.</param>
        public CIEXYZ(double x, double y, double z)
        {
            this.x = (x > 0.9505) ? 0.9505 : ((x < 0) ? 0 : x);
            this.y = (y > 1) ? 1 : ((y < 0) ? 0 : y);
            this.z = (z > 1.089) ? 1.089 : ((z < 0) ? 0 : z);
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (this.GetType() != obj.GetType()))
            {
                return false;
            }

            return this == (CIEXYZ)obj;
        }

        public override int GetHashCode()
        {
            // XOR of the parts: equal values always share a hash, but values with swapped
            // components collide.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }
    }
}
