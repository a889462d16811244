/*
 * User data object with value equality over id, email, display name and first-access time. It
 * prints as indented JSON.
 */
using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class BaseUserDto : IEquatable<BaseUserDto>
    {
        public string ObsaDexId { get; set; }

        public string EmailAddress { get; set; }

        public string DisplayName { get; set; }

        public DateTime? FirstAccess { get; set; }

        /// <summary>
        /// Every string comparison is ordinal and case-sensitive, so the emails "A@x" and "a@x"
        /// make two users unequal. Two null FirstAccess values are equal.
        /// </summary>
        public bool Equals(BaseUserDto other)
        {
            if (other == null)
            {
                return false;
            }

            return string.Equals(ObsaDexId, other.ObsaDexId) && string.Equals(EmailAddress, other.EmailAddress) &&
                   string.Equals(DisplayName, other.DisplayName) && FirstAccess.Equals(other.FirstAccess);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((BaseUserDto) obj);
        }

        /// <summary>
        /// A null FirstAccess contributes 0. Each field is mixed in by multiplying by 397 and
        /// XORing, with overflow left to wrap.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = ObsaDexId?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (EmailAddress?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (DisplayName?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ FirstAccess.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
