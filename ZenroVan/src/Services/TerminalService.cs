/*
 * Forwards a Base64-encoded message to a card terminal at an absolute URI. The message is decoded
 * to UTF-8 text and passed to the paypad client. Decoding, HTTP and cancellation failures are
 * turned into the agent's own service exceptions, each wrapping the original.
 */
using SolrirexAgent.Models;
using ZenroVan.DataAccess.PayPad;
using ZenroVan.Constants;
using ZenroVan.Exceptions;
using System.Threading.Tasks;
using System;

namespace ZenroVan.Services
{
    public class TerminalService : ITerminalService
    {
        private readonly IPaypadClient _paypadClient;

        public TerminalService(IPaypadClient paypadClient)
        {
            _paypadClient = paypadClient ?? throw new ArgumentNullException(nameof(paypadClient));
        }

        public async Task<TerminalResponse> ForwardToTerminal(string target, string base64Message)
        {
            try
            {
                // Relative or malformed addresses are rejected here. The
                // InvalidArgumentServiceException thrown matches none of the catch clauses below,
                // so it propagates as is.
                if (Uri.IsWellFormedUriString(target, UriKind.Absolute) == false)
                {
                    throw new InvalidArgumentServiceException(ErrorMessages.InvalidTerminalUriErrorMessage);
                }

                if (string.IsNullOrEmpty(base64Message))
                {
                    throw new InvalidArgumentServiceException(ErrorMessages.InvalidTerminalMessageErrorMessage);
                }

                // Input such as "abc", which is not a multiple of four characters, throws
                // FormatException here and is turned into an invalid-message error.
                var bufferContent = Convert.FromBase64String(base64Message);
                var posMessage = System.Text.Encoding.UTF8.GetString(bufferContent);
                
                return await _paypadClient.ForwardToPaypad(target, posMessage);
            }
            catch (FormatException e)
            {
                // Base64 input has a wrong format
                throw new InvalidArgumentServiceException(ErrorMessages.InvalidTerminalMessageErrorMessage, e);
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                throw new TerminalConnectionServiceException($"Card terminal request to address {target} failed.", e);
            }
            catch (TaskCanceledException e)
            {
                // Cancellation surfaces as its own exception type, separate from connection
                // failures.
                throw new TerminalTaskCanceledServiceException($"Card terminal request to address {target} failed due to the task being canceled.", e);
            }
        }
    }

}
