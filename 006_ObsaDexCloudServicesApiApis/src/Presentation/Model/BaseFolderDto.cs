/*
 * Folder data object with value equality over owner, parent folder, hash, name and the two counts.
 * It also has a copy constructor and prints as indented JSON. Equality and hashing pass through
 * Owner and ParentFolder. Two folders therefore match only if their whole chains of parent folders
 * also match.
 */
using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class BaseFolderDto : IEquatable<BaseFolderDto>
    {
        public BaseFolderDto()
        {
        }

        /// <summary>
        /// This is a shallow copy: Owner and ParentFolder are shared with the source, not cloned. A
        /// null source leaves every reference null and both counts at 0.
        /// </summary>
        public BaseFolderDto(BaseFolderDto baseFolderDto)
        {
            Owner = baseFolderDto?.Owner;
            ParentFolder = baseFolderDto?.ParentFolder;
            Hash = baseFolderDto?.Hash;
            Name = baseFolderDto?.Name;
            SubFolderCount = baseFolderDto?.SubFolderCount ?? 0;
            MediaCount = baseFolderDto?.MediaCount ?? 0;
        }

        public BaseUserDto Owner { get; set; }

        public BaseFolderDto ParentFolder { get; set; }

        public string Hash { get; set; }

        public string Name { get; set; }

        public int SubFolderCount { get; set; }

        public int MediaCount { get; set; }

        public bool Equals(BaseFolderDto other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static Equals on Owner and ParentFolder dispatches to the overridden
            // Equals(object), which walks up the parent chain. string.Equals is ordinal, so "Docs"
            // and "docs" differ.
            return Equals(Owner, other.Owner) && Equals(ParentFolder, other.ParentFolder) &&
                   string.Equals(Hash, other.Hash) && string.Equals(Name, other.Name) &&
                   SubFolderCount == other.SubFolderCount && MediaCount == other.MediaCount;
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

            // This exact type check means a FolderDto never equals a BaseFolderDto through this
            // overload. The typed Equals(BaseFolderDto) makes no such check.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((BaseFolderDto) obj);
        }

        public override int GetHashCode()
        {
            // The arithmetic may overflow and wrap silently. Each step multiplies by 397 and XORs
            // in the next field. With a null Owner the first step is 0*397 ^ parentHash, which is
            // just parentHash. The hash covers the same fields Equals compares, so equal objects
            // hash alike.
            unchecked
            {
                var hashCode = Owner?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (ParentFolder?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Hash?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Name?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ SubFolderCount;
                hashCode = (hashCode * 397) ^ MediaCount;
                return hashCode;
            }
        }

        public override string ToString()
        {
            // Json.NET serializes Owner and the whole ParentFolder chain as nested objects.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
