/*
 * Declares dilemma handling: fetching the subjects, selecting a dilemma by its long id, and
 * recording and submitting the answers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IDilemmaService
    {
        public Task<DataResponse<List<DilemmaSubject>>> GetSubjects(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<List<DilemmaSubject>>> SelectDilemma(long dilemmaId, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// These two methods are synchronous and return void, so callers get no result back from
        /// them.
        /// </summary>
        void SaveDilemmaAnswered(List<DilemmaSubject> dilemmaSubjects);
        void SubmitDilemmasAnswered();
    }
}
