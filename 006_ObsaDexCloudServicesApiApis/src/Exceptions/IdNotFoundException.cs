/*
 * Exception subclass with the usual empty, message, and message-plus-inner constructors. It
 * carries no extra state.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class IdNotFoundException : Exception
    {
        public IdNotFoundException()
        {
        }

        public IdNotFoundException(string message) : base(message)
        {
        }

        public IdNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
