/*
 * A two-coordinate point for shape drawing, marked for data-contract serialization; X and Y are
 * set through the constructor or from inside this assembly.
 */
using System.Runtime.Serialization;

namespace BoldReports.Util.Shape
{
    [DataContract]
    internal class ShapePoint
    {
        public ShapePoint() { }
        public ShapePoint(double xValue,double yValue)
        {
            this.X = xValue;
            this.Y = yValue;
        }

        [DataMember]
        public double X
        {
            get;internal set;
        }
        [DataMember]
        public double Y
        {
            get; internal set;
        }
    }
}
