/*
 * Serves one WebSocket connection: it reads whole text messages, works out each one's request
 * type, passes the request to MediatR and writes the serialized result back on the same socket.
 * InvokeAsync gives a per-message handler to WebSocketWaitLoop. The loop owns the receive buffer,
 * joins fragments and stops on a close frame or on application shutdown. The handler parses the
 * same bytes twice: first as a base AgentRequest to choose the case, then as the concrete request
 * type. Most failures become JSON error replies, but an exception thrown while sending an error
 * reply reaches the loop, which logs it to the console and rethrows.
 */
using System;
using System.Buffers;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Tallevio.Agent.Core.Proxy.Requests;
using Tallevio.Agent.Server.Models;
using SolrirexAgent.Models;
using SolrirexAgent.Models.Enums;
using Tallevio.Agent.Server.Providers;

namespace Tallevio.Agent.Server;

/// <summary>
/// The connection type decides which requests get an answer: an unauthorized connection is only
/// served HostInformation.
/// </summary>
public class WebSocketRequestHandler(IHostApplicationLifetime lifetime, IMediator mediator, ConnectionType connectionType)
{
    private readonly IHostApplicationLifetime _lifetime = lifetime;
    private readonly IMediator _mediator = mediator;
    private readonly ConnectionType _connectionType = connectionType;

    /// <summary>
    /// One shared instance is sent for every Scanner request, so a Scanner message's body is never
    /// parsed beyond its request type.
    /// </summary>
    private static readonly GetScannerDevicesRequest ScannerDevicesRequest = new();

    /// <summary>
    /// Disposes the socket once the wait loop returns or throws, so each connection is handled by
    /// exactly one call.
    /// </summary>
    public async Task InvokeAsync(WebSocket webSocket)
    {
        using (webSocket)
            await WebSocketWaitLoop(webSocket, async (receiveResult, buffer) =>
            {
                string? responseJson = null;
                byte[]? rentedBuffer = null;
                AgentRequest? agentRequest = null;
                
                try
                {
                    // Binary messages leave agentRequest null, so the switch below matches nothing
                    // and no reply is sent.
                    if (receiveResult.MessageType == WebSocketMessageType.Text)
                    {
                        agentRequest = AgentRequest.FromBytes<AgentRequest>(buffer, receiveResult.Count);
                        if (agentRequest != null)
                        {
                            // Requests from an unauthorized connection are dropped with no reply
                            // at all, not answered with an error. A null parse result skips this
                            // check but still matches no case below.
                            if(_connectionType == ConnectionType.Unauthorized && agentRequest.RequestType != AgentRequestType.HostInformation)
                            {
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After a parse failure agentRequest stays null, so this error is the only
                    // reply and the switch that follows sends nothing.
                    await webSocket.SendAsync(GenericErrorResponse(ex.Message, AgentRequestType.GenericError), WebSocketMessageType.Text, true, CancellationToken.None);
                }
                
                try
                {
                    // A null or unlisted request type leaves responseJson null, so the shared send
                    // after the switch is skipped. Cases that return send their own reply, and
                    // cases that break set responseJson for that shared send.
                    switch (agentRequest?.RequestType)
                    {
                        case AgentRequestType.Scanner:
                            AgentResponseDevices responseDevices = await _mediator.Send(ScannerDevicesRequest);
                            using (MemoryStream memoryStream = new())
                            {
                                // The writer is disposed, which flushes it, before the send below,
                                // so the stream holds the complete JSON.
                                await using (Utf8JsonWriter utf8JsonWriter = new(memoryStream))
                                {
                                    JsonSerializer.Serialize(utf8JsonWriter, responseDevices, AgentSerializerContext.Default.AgentResponseDevices);
                                }
                                // GetBuffer exposes the stream's whole backing array, which can be
                                // longer than the data, so only the first Length bytes are sent.
                                await webSocket.SendAsync(memoryStream.GetBuffer().AsMemory(0, (int)memoryStream.Length), WebSocketMessageType.Text, true, CancellationToken.None);
                            }
                            return;
                        case AgentRequestType.ScanImage:
                            // Scan failures are caught here and reported as a ResponseScanComplete
                            // with an exception code, so the generic error reply is never used for
                            // ScanImage.
                            try
                            {
                                ScannerRequest scannerRequest = AgentRequest.FromBytes<ScannerRequest>(buffer, receiveResult.Count);
                                var scan = await _mediator.Send(scannerRequest);
                                responseJson = JsonSerializer.Serialize(scan, AgentSerializerContext.Default.AgentResponseScan);
                                var responseBytes = Encoding.UTF8.GetBytes(responseJson);
                                await webSocket.SendAsync(new ReadOnlyMemory<byte>(responseBytes), WebSocketMessageType.Text, true, CancellationToken.None);
                            }
                            catch (Exception ex)
                            {
                                await webSocket.SendAsync(ScanCompleteResponse(ex.Message), WebSocketMessageType.Text, true, CancellationToken.None);
                            }
                            return;
                        case AgentRequestType.HostInformation:
                            HostInformationRequest hostInformationRequest = AgentRequest.FromBytes<HostInformationRequest>(buffer, receiveResult.Count);
                            HostInformation hostInformation = await _mediator.Send(hostInformationRequest);
                            // The version from VersionProvider overwrites whatever the MediatR
                            // handler put in the result before it is serialized.
                            hostInformation.Version = VersionProvider.GetVersion();
                            responseJson = JsonSerializer.Serialize(hostInformation, AgentSerializerContext.Default.HostInformation);
                            break;
                        case AgentRequestType.OpenCashDrawer:
                            OpenCashDrawerRequest openCashDrawerRequest = AgentRequest.FromBytes<OpenCashDrawerRequest>(buffer, receiveResult.Count);
                            await _mediator.Send(openCashDrawerRequest);
                            // Success is reported as soon as Send returns. If it throws, the outer
                            // catch replies with a generic error tagged OpenCashDrawer.
                            CashDrawerOpened cashDrawerOpened = new() { AgentReturnCode = AgentReturnCode.Success };
                            responseJson = JsonSerializer.Serialize(cashDrawerOpened, AgentSerializerContext.Default.CashDrawerOpened);
                            break;
                        case AgentRequestType.GetPrinters:
                            GetPrintingDevicesRequest getPrintingDevicesRequest = AgentRequest.FromBytes<GetPrintingDevicesRequest>(buffer, receiveResult.Count);
                            AgentResponsePrintingDevices responsePrintingDevices = await _mediator.Send(getPrintingDevicesRequest);
                            responseJson = JsonSerializer.Serialize(responsePrintingDevices, AgentSerializerContext.Default.AgentResponsePrintingDevices);
                            break;
                        case AgentRequestType.GetPrinterPorts:
                            GetPrintingPortsRequest getPrintingPortsRequest = AgentRequest.FromBytes<GetPrintingPortsRequest>(buffer, receiveResult.Count);
                            AgentResponsePrintingPorts responsePrintingPorts = await _mediator.Send(getPrintingPortsRequest);
                            responseJson = JsonSerializer.Serialize(responsePrintingPorts, AgentSerializerContext.Default.AgentResponsePrintingPorts);
                            break;
                        case AgentRequestType.GetPrintModes:
                            GetPrintingModesRequest getPrintingModesRequest = AgentRequest.FromBytes<GetPrintingModesRequest>(buffer, receiveResult.Count);
                            AgentResponsePrintingModes agentResponsePrintingModes = await _mediator.Send(getPrintingModesRequest);
                            responseJson = JsonSerializer.Serialize(agentResponsePrintingModes, AgentSerializerContext.Default.AgentResponsePrintingModes);
                            break;
                        case AgentRequestType.CreatePrintJob:
                            CreatePrintingJobRequest createPrintingJobRequest = AgentRequest.FromBytes<CreatePrintingJobRequest>(buffer, receiveResult.Count);
                            await _mediator.Send(createPrintingJobRequest);
                            // The reply carries only default values and is sent once the job
                            // request has been handled without an exception.
                            PrintingJobCreated printingJobCreated = new();
                            responseJson = JsonSerializer.Serialize(printingJobCreated, AgentSerializerContext.Default.PrintingJobCreated);
                            break;
                        case AgentRequestType.ForwardToTerminal:
                            ForwardToTerminalRequest forwardToTerminalRequest = AgentRequest.FromBytes<ForwardToTerminalRequest>(buffer, receiveResult.Count);
                            ForwardToTerminalResponse forwardToTerminalResponse = await _mediator.Send(forwardToTerminalRequest);
                            responseJson = JsonSerializer.Serialize(forwardToTerminalResponse, AgentSerializerContext.Default.ForwardToTerminalResponse);
                            break;
                    }
                    
                    if (!string.IsNullOrEmpty(responseJson))
                    {
                        // GetMaxByteCount gives a worst-case size, so the rented array always fits
                        // the encoding. For example, "{}" has length 2, the maximum is 9 bytes and
                        // only the 2 actual bytes are sent. The pool may also hand back a longer
                        // array, which is why the send is sliced to actualBytes.
                        var maxCount = Encoding.UTF8.GetMaxByteCount(responseJson.Length);
                        
                        rentedBuffer = ArrayPool<byte>.Shared.Rent(maxCount);
                        var actualBytes = Encoding.UTF8.GetBytes(responseJson, 0, responseJson.Length, rentedBuffer, 0);
                        await webSocket.SendAsync(
                            new ReadOnlyMemory<byte>(rentedBuffer, 0, actualBytes),
                            WebSocketMessageType.Text, 
                            true, 
                            CancellationToken.None);
                    }
                }
                catch (Exception ex)
                {
                    // The error keeps the parsed request type so the client can match it to its
                    // request, and it falls back to GenericError when parsing gave no request.
                    await webSocket.SendAsync(GenericErrorResponse(ex.Message, agentRequest?.RequestType ?? AgentRequestType.GenericError), WebSocketMessageType.Text, true, CancellationToken.None);
                }
                finally
                {
                    // The rented array is returned even when the send throws. It is only rented on
                    // the shared-send path.
                    if (rentedBuffer != null)
                        ArrayPool<byte>.Shared.Return(rentedBuffer);
                }
            });
    }

    /// <summary>
    /// The handler is awaited before the next receive, so messages on one connection are processed
    /// strictly one after another.
    /// </summary>
    private async Task WebSocketWaitLoop(WebSocket socket, Func<WebSocketReceiveResult, byte[], Task> handleWebSocketMessage)
    {
        // One buffer, 4096 bytes at first, is reused for every receive. The handler must be done
        // with it before the next ReceiveAsync overwrites it, and each message it sees is a whole
        // message: the receives of a longer or fragmented one are gathered in a larger buffer.
        var buffer = ArrayPool<byte>.Shared.Rent(4096);
        var count = 0;
        try
        {
            // The stopping token cancels a pending receive on shutdown, which throws into the
            // catch below instead of ending the loop normally.
            var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), _lifetime.ApplicationStopping);
            while (!_lifetime.ApplicationStopping.IsCancellationRequested && result.MessageType != WebSocketMessageType.Close)
            {
                if (!result.EndOfMessage)
                {
                    // count is the number of bytes already gathered for the current message, and
                    // each further receive writes right after them.
                    count += result.Count;
                    // A receive can only fill the space left, so count never passes buffer.Length.
                    // With a 4096-byte array and full receives, a 10000-byte message grows the
                    // array to 8192 at count 4096 and to 16384 at count 8192, then ends with a
                    // final 1808-byte receive.
                    if (count == buffer.Length)
                    {
                        var larger = ArrayPool<byte>.Shared.Rent(count * 2);
                        buffer.AsSpan(0, count).CopyTo(larger);
                        // The old array goes back to the pool straight away, and from here on
                        // buffer refers to the larger one, so the finally returns that one.
                        ArrayPool<byte>.Shared.Return(buffer);
                        buffer = larger;
                    }
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, count, buffer.Length - count), _lifetime.ApplicationStopping);
                    continue;
                }
                // The handler sees the total length of all gathered fragments, starting at offset
                // 0 of buffer.
                await handleWebSocketMessage(new WebSocketReceiveResult(count + result.Count, result.MessageType, true), buffer);
                count = 0;
                result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), _lifetime.ApplicationStopping);
            }

            // Echoes the peer's close status. When the loop ended because of shutdown after a data
            // message, there is no status, so Empty is used.
            var closeStatus = result.CloseStatus ?? WebSocketCloseStatus.Empty;
            await socket.CloseAsync(closeStatus, result.CloseStatusDescription, CancellationToken.None);
        }
        catch (Exception ex)
        {
            // Logs and rethrows, so an exception in a receive, in the handler or in the close also
            // ends InvokeAsync and disposes the socket.
            Console.WriteLine(ex);
            throw;
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }

    /// <summary>
    /// Builds the ScanImage failure reply with an Exception return code and the exception message.
    /// </summary>
    private static byte[] ScanCompleteResponse(string message) =>
        JsonSerializer.SerializeToUtf8Bytes(new ResponseScanComplete
        {
            AgentReturnCode = AgentReturnCode.Exception,
            RequestType = AgentRequestType.ScanImage,
            ExceptionError = message
        }, AgentSerializerContext.Default.ResponseScanComplete);

    /// <summary>
    /// Adds a fixed prefix to the exception message and tags the reply with the given request type.
    /// </summary>
    private static byte[] GenericErrorResponse(string message, AgentRequestType requestType) =>
        JsonSerializer.SerializeToUtf8Bytes(new ResponseException("An error occurred: " + message, requestType), 
            AgentSerializerContext.Default.ResponseException);
}
