/*
 * Contract for asynchronously obtaining a token as a string.
 */
using System.Threading.Tasks;

namespace CyneRex.OpenMetrics.Autorization;

public interface ITokenGenerator
{
    Task<string> GetToken();
}
