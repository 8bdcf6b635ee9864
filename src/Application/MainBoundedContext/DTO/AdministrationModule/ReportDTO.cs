/*
 * Holds a report category and the parts of a report address (scheme, host, port, path and query)
 * beside a full ReportURL. Nothing here builds the URL from the parts or checks it against them.
 */
namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class ReportDTO
    {
        public int Category { get; set; }

        public string ReportHost { get; set; }

        public int ReportPort { get; set; }

        public string ReportScheme { get; set; }

        public string ReportPath { get; set; }

        public string ReportQuery { get; set; }

        public string ReportURL { get; set; }
    }
}
