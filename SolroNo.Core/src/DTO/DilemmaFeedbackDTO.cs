/*
 * Declares a DTO type with no members, so it serializes as an empty JSON object.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class DilemmaFeedbackDTO
    {
        
    }
}
