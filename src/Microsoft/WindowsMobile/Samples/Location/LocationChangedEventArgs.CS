using System;

namespace Microsoft.WindowsMobile.Samples.Location
{
    /// <summary>
    /// Provides data for the LocationChanged event handler.
    /// </summary>
    /// <remarks>The GpsDevice.LocationChanged event is raised when GPS data has been received.</remarks>
    public class LocationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a LocationChangedEventArgs object.
        /// </summary>
        /// <param name="position">The position data.</param>
        public LocationChangedEventArgs(GpsPosition position)
        {
            this.position = position;
        }


        /// <summary>
        /// Gets the position data.
        /// </summary>
        /// <returns>The position data.</returns>
        public GpsPosition Position
        {
            get
            {
                return position;
            }
        }

        // Private locals.
        private GpsPosition position;
    }
}
