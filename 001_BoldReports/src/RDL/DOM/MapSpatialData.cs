/*
 * Empty abstract base shared by the shapefile, dataset and region spatial data sources.
 */
using Bold.Licensing;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public abstract class MapSpatialData
    {
    }
}
