/*
 * Folder tree node that adds lists of subfolders and media to the base folder fields. Equality
 * extends the base comparison with an ordered comparison of both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class FolderDto : BaseFolderDto, IEquatable<FolderDto>
    {
        /// <summary>
        /// Passing null to the copy constructor leaves all base fields at their defaults and
        /// creates two empty lists.
        /// </summary>
        public FolderDto() : this(null)
        {
        }

        /// <summary>
        /// Both lists always start new and empty, whatever the source holds.
        /// </summary>
        public FolderDto(BaseFolderDto baseFolderDto) : base(baseFolderDto)
        {
            SubFolders = new List<FolderDto>();
            Media = new List<BaseMediaDto>();
        }

        public ICollection<FolderDto> SubFolders { get; set; }

        public ICollection<BaseMediaDto> Media { get; set; }

        public bool Equals(FolderDto other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // SequenceEqual is order-sensitive and recurses through each subfolder's Equals. Both
            // lists must be non-null here, or SequenceEqual throws ArgumentNullException.
            return base.Equals((BaseFolderDto) other) && SubFolders.SequenceEqual(other.SubFolders) &&
                   Media.SequenceEqual(other.Media);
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

            return Equals((FolderDto) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Equals compares the lists by content, so only their counts are hashed.
                var hashCode = base.GetHashCode();
                // For example, with a base hash h, 2 subfolders and 3 media, the result is ((h*397
                // ^ 2)*397) ^ 3.
                hashCode = (hashCode * 397) ^ (SubFolders?.Count ?? 0);
                hashCode = (hashCode * 397) ^ (Media?.Count ?? 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            // Subfolders and media are serialized recursively, together with the inherited fields.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
