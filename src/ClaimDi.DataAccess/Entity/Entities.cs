/*
 * Plain data classes with no behaviour: master list items, tasks, and the pictures attached to
 * tasks.
 */
using System;

namespace ClaimDi.DataAccess.Entity
{
    /// <summary>
    /// Base of the lookup lists: an id with two name fields, NameTh and NameEn; CarType adds
    /// nothing to it.
    /// </summary>
    public class MasterItem
    {
        public string Id { get; set; }
        public string NameTh { get; set; }
        public string NameEn { get; set; }
    }

    public class CarType : MasterItem
    {
    }

    /// <summary>
    /// One class serves every task kind, told apart by TaskTypeId; cargo tasks, for example, fill
    /// only the account, accident, policy and insurer fields and leave the car fields unset.
    /// </summary>
    public class Task
    {
        public string TaskId { get; set; }
        public string TaskTypeId { get; set; }
        public string Status { get; set; }
        public string AccId { get; set; }
        public string Channel { get; set; }
        public string CarRegis { get; set; }
        public string ProvinceId { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string CarTypeId { get; set; }
        public string PolicyNo { get; set; }
        public string PolicyHolderName { get; set; }
        public string InsurerId { get; set; }
        /// <summary>
        /// Dates here are plain strings, copied from requests as given, with no parsing or format
        /// check.
        /// </summary>
        public string AccidentDate { get; set; }
        public string AccidentDesc { get; set; }
        public bool IsUploadPicture { get; set; }
        public string BikeAccId { get; set; }
        public string OwnerTokenId { get; set; }
        public string NoticeCode { get; set; }
        public string NoticeDate { get; set; }
        public string CreateDate { get; set; }
    }

    public class TaskPicture
    {
        public long PictureId { get; set; }
        /// <summary>
        /// TaskId ties a picture to its Task; PictureParentId and Sequence are nullable, so a
        /// picture may have neither.
        /// </summary>
        public string TaskId { get; set; }
        public string PictureTypeId { get; set; }
        public int? PictureParentId { get; set; }
        public string PictureDesc { get; set; }
        public string PicturePath { get; set; }
        public int? Sequence { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string DamageLevelCode { get; set; }
        public string PictureName { get; set; }
        public string PictureToken { get; set; }
        public DateTime? PictureTakenDate { get; set; }
    }
}
