/*
 * Declares one call that fetches the maturity PDF as raw bytes, with optional cancellation.
 */
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IExportService
    {
        public Task<byte[]> GetMaturityPDF(System.Threading.CancellationToken cancellationToken = default);
    }
}
