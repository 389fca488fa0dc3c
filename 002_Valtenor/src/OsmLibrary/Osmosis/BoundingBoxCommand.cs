namespace Valtenor.OsmLibrary.Osmosis
{
    using System.Globalization;
    using Valtenor.Geometry;

    /// <summary>
    /// Represents an Osmosis Bounding Box command.
    /// </summary>
    public class BoundingBoxCommand : IInputStreamCommand, IOutputStreamCommand
    {
        private readonly Bounds2 bounds;
        private readonly IInputStreamCommand destinationCommand;
        private bool completeWays;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoundingBoxCommand"/> class.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="destinationCommand">The destination command.</param>
        public BoundingBoxCommand(Bounds2 bounds, IInputStreamCommand destinationCommand)
        {
            this.bounds = bounds;
            this.destinationCommand = destinationCommand;
        }

        /// <summary>
        /// The string format used for rendering coordinate values.
        /// </summary>     
        public const string CoordinateFormatString = "{0:0.##################}";

        /// <summary>
        /// Gets or sets a value indicating whether destination command [complete ways].
        /// </summary>
        /// <value><c>true</c> if [complete ways]; otherwise, <c>false</c>.</value>
        public bool CompleteWays
        {
            get { return this.completeWays; }
            set { this.completeWays = value; }
        }

        #region IOsmosisCommand Members

        /// <summary>
        /// Renders the command line.
        /// </summary>
        /// <param name="osmosisClient">The osmosis client.</param>
        public void RenderCommandLine(IOsmosisClient osmosisClient)
        {
            osmosisClient.AddCommandLineArgument("--bounding-box");
            // A side left at double.MinValue or double.MaxValue counts as unbounded, and its
            // argument is omitted. For example, bounds (MinValue, 10, 20, MaxValue) emit only
            // right=20 and bottom=10.
            if (!MathExt.AlmostEquals(this.bounds.MinX, double.MinValue))
            {
                // InvariantCulture keeps '.' as the decimal separator in any locale. The format
                // gives up to 18 fractional digits with no trailing zeros, so 12.5 renders as
                // "left=12.5".
                osmosisClient.AddCommandLineArgument(string.Format(
                    CultureInfo.InvariantCulture, "left={0:0.##################}", this.bounds.MinX));
            }

            if (!MathExt.AlmostEquals(this.bounds.MaxX, double.MaxValue))
            {
                osmosisClient.AddCommandLineArgument(string.Format(
                    CultureInfo.InvariantCulture, "right={0:0.##################}", this.bounds.MaxX));
            }

            if (!MathExt.AlmostEquals(this.bounds.MinY, double.MinValue))
            {
                osmosisClient.AddCommandLineArgument(string.Format(
                    CultureInfo.InvariantCulture, "bottom={0:0.##################}", this.bounds.MinY));
            }

            if (!MathExt.AlmostEquals(this.bounds.MaxY, double.MaxValue))
            {
                osmosisClient.AddCommandLineArgument(string.Format(
                    CultureInfo.InvariantCulture, "top={0:0.##################}", this.bounds.MaxY));
            }

            // Always emitted, whatever the bounds. A bool formats as "True" or "False".
            osmosisClient.AddCommandLineArgument(string.Format(
                CultureInfo.InvariantCulture, "completeWays={0}", this.completeWays));        
            
            // The destination's arguments follow this command's, so the destination takes this
            // command's output stream.
            this.destinationCommand.RenderCommandLine(osmosisClient);
        }
        #endregion
    }
}
