/*
 * Downloads the maturity feedback export as raw bytes, or null when the device is offline or the
 * download throws.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SolroNo.Services.Implementation
{
    public class ExportService : IExportService
    {
        private IHttpService httpService;

        public ExportService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<byte[]> GetMaturityPDF(CancellationToken cancellationToken = default)
        {
            return await httpService.GetByteAsync<byte[]>("api/export/maturity_feedback", cancellationToken);
        }
    }
}
