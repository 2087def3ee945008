/*
 * Base class that routes a transport's reply to the parser registered for its ParseCommand tag.
 * The command table is static, so tags registered by any service are visible to all of them.
 * Dictionary.Add throws ArgumentException if the same tag is registered twice, as happens when a
 * service is constructed a second time.
 */
namespace SeldaLor.Services.Core
{
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.Transport;
    using System;
    using System.Collections.Generic;

    internal abstract class MService
    {
        public Dictionary<string, string> AdditionalHeaders { get; set; } = new Dictionary<string, string>();

        protected static readonly Dictionary<string, ParseRequestResultCommand> Commands =  new Dictionary<string, ParseRequestResultCommand>();

        /// <summary>
        /// An unregistered tag leaves result unchanged. Any exception from the parser, whether XML
        /// or JSON, replaces result with a ParseJsonError result that carries the exception and its
        /// message.
        /// </summary>
        public void ProcessResult(MTransport transport, ref ServiceResult result, object target)
        {
            var command = FindCommand(transport.ParseCommand);
            if (command != null)
            {
                try
                {
                    result = command.Invoke(transport, target);
                }
                catch (Exception ex)
                {
                    result = Transport.ErrorHandler.MakeErrorResult(RequestErrorCode.ParseJsonError);
                    result.ErrorMessage = ex.Message;
                    result.InnerException = ex;
                }
            }
        }

        protected void RegisterCommand(string commandName, ParseRequestResultCommand parseCommand)
        {
            Commands.Add(commandName, parseCommand);
        }

        private ParseRequestResultCommand FindCommand(string commandName)
        {
            ParseRequestResultCommand parseRequestResultCommand;
            Commands.TryGetValue(commandName, out parseRequestResultCommand);
            return parseRequestResultCommand;
        }
    }
}
