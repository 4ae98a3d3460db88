using EasyReportWpd.Export;

namespace BelviVo
{
}
