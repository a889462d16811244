/*
 * Media item data object with value equality over all ten properties, including the nested owner
 * and parent folder. It prints itself as indented JSON.
 */
using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class BaseMediaDto : IEquatable<BaseMediaDto>
    {
        public string Hash { get; set; }

        public string StorageFileId { get; set; }

        public string QuizId { get; set; }

        public string Title { get; set; }

        public MediaPrivacy Privacy { get; set; }

        public DateTime ShareDateTime { get; set; }

        public DateTime? UploadDateTime { get; set; }

        public BaseUserDto Owner { get; set; }

        public long ViewCount { get; set; }

        public BaseFolderDto ParentFolder { get; set; }

        /// <summary>
        /// Unlike BaseFolderDto, there is no ReferenceEquals shortcut, so every field is always
        /// compared. Two null UploadDateTime values count as equal. DateTime.Equals compares ticks
        /// only, so values that differ only in Kind still match. Equals(Privacy, ...) goes through
        /// object.Equals on the boxed enum values.
        /// </summary>
        public bool Equals(BaseMediaDto other)
        {
            if (other == null)
            {
                return false;
            }

            return string.Equals(Hash, other.Hash) && string.Equals(StorageFileId, other.StorageFileId) &&
                   string.Equals(QuizId, other.QuizId) && string.Equals(Title, other.Title) &&
                   Equals(Privacy, other.Privacy) && UploadDateTime.Equals(other.UploadDateTime) &&
                   ShareDateTime.Equals(other.ShareDateTime) && Equals(Owner, other.Owner) &&
                   Equals(ParentFolder, other.ParentFolder) && ViewCount.Equals(other.ViewCount);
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

            return Equals((BaseMediaDto) obj);
        }

        /// <summary>
        /// A null UploadDateTime hashes to 0, as do null strings and references. ViewCount, a long,
        /// is folded to an int by its own GetHashCode before the XOR.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Hash?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (StorageFileId?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (QuizId?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Title?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ Privacy.GetHashCode();
                hashCode = (hashCode * 397) ^ UploadDateTime.GetHashCode();
                hashCode = (hashCode * 397) ^ ShareDateTime.GetHashCode();
                hashCode = (hashCode * 397) ^ (Owner?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (ParentFolder?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ ViewCount.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Owner and ParentFolder appear nested in the output, including the parent folder's own
        /// chain.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
