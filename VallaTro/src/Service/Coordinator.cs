/*
 * A mutable pair of latitude and longitude values held in public fields.
 */
namespace VallaTro.Service
{
    public class Coordinator {
        public double Latitude;
        public double Longitude;
    };
}
