/*
 * Defines the PresentApiException subtype that FolderApi, GroupApi and UserApi raise for 401;
 * FolderApi and GroupApi also raise it for 403.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class UnauthorizedUserException : PresentApiException
    {
        public UnauthorizedUserException() { }
        public UnauthorizedUserException(string message) : base(message) { }
        public UnauthorizedUserException(string message, Exception inner) : base(message, inner) { }
    }
}
