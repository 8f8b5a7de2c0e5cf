/*
 * Request and response shapes for the task endpoints: inspection and cargo tasks, pictures,
 * search, QR scans and K4K matching. Update requests derive from their add requests and add a
 * required TaskId, so an update carries every add field and check. Detail responses derive from
 * APITaskDetail, itself a Task, so they carry every task column plus names and pictures. The empty
 * subclasses give one shape a separate type per endpoint.
 */
using ClaimDi.DataAccess.Entity;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ClaimDi.DataAccess.Object.API
{
    public class APIAddTaskInspectionRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string CarRegis { get; set; }
        public string ProvinceId { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string CarTypeId { get; set; }
        public string PolicyNo { get; set; }
        public string InsurerId { get; set; }
    }

    public class APIUpdateTaskInspectionRequest : APIAddTaskInspectionRequest
    {
        [Required]
        public string TaskId { get; set; }
    }

    /// <summary>
    /// Adds nothing: same fields and [Required] checks as the base, as with the SharePoint and
    /// Quavemex update classes.
    /// </summary>
    public class APIAddTaskInspectionQuavemexRequest : APIAddTaskInspectionRequest
    {
    }

    public class APIUpdateTaskInspectionQuavemexRequest : APIUpdateTaskInspectionRequest
    {
    }

    public class APIAddTaskInspectionSharePointRequest : APIAddTaskInspectionRequest
    {
    }

    public class APIUpdateTaskInspectionSharePointRequest : APIUpdateTaskInspectionRequest
    {
    }

    public class APIAddTaskInspectionResponse
    {
        public string TaskId { get; set; }
    }

    /// <summary>
    /// Besides AccId, AccidentDate, PolicyNo and InsurerId are required; AccidentDesc and
    /// PolicyHolderName are optional. UpdateTaskCargo writes all five data fields from the request,
    /// so it replaces the stored values instead of merging with them.
    /// </summary>
    public class APIAddTaskCargoInsurerRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string AccidentDate { get; set; }
        public string AccidentDesc { get; set; }
        [Required]
        public string PolicyNo { get; set; }
        public string PolicyHolderName { get; set; }
        [Required]
        public string InsurerId { get; set; }
    }

    public class APIUpdateTaskCargoInsurerRequest : APIAddTaskCargoInsurerRequest
    {
        [Required]
        public string TaskId { get; set; }
    }

    /// <summary>
    /// Returned by both AddTaskCargo and UpdateTaskCargo, holding the new or the updated task's id.
    /// </summary>
    public class APIAddTaskNaResponse
    {
        public string TaskId { get; set; }
    }

    public class APIUpdateStatusWaitApproveRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string TaskId { get; set; }
    }

    public class APITaskPicture
    {
        public long PictureId { get; set; }
        public string PictureTypeId { get; set; }
        public string PicturePath { get; set; }
        /// <summary>
        /// The date is a string here but a DateTime? on the TaskPicture entity, so moving between
        /// the two needs a conversion.
        /// </summary>
        public string PictureTakenDate { get; set; }
    }

    /// <summary>A task as the apps see it: its fields, the names of its master items and its pictures.</summary>
    public class APITaskDetail : Task
    {
        /// <summary>
        /// Names for the ProvinceId, CarTypeId and InsurerId inherited from Task.
        /// </summary>
        public string ProvinceName { get; set; }
        public string CarTypeName { get; set; }
        public string InsurerName { get; set; }
        public List<APITaskPicture> Pictures { get; set; }
    }

    public class APITaskInspectionDetailResponse : APITaskDetail
    {
    }

    public class APITaskCargoDetailResponse : APITaskDetail
    {
    }

    public class APITaskBikeInfoResponse : APITaskDetail
    {
    }

    public class APITaskK4KInfoResponse : APITaskDetail
    {
    }

    public class APITaskK4KDetailResponse : APITaskDetail
    {
        /// <summary>
        /// A second task detail, the matched task, in the same shape.
        /// </summary>
        public APITaskDetail MatchTask { get; set; }
    }

    public class APITaskBikeListResponse
    {
        public List<APITaskBikeInfoResponse> Tasks { get; set; }
    }

    public class APIPolicyUploadImage
    {
        /// <summary>
        /// Only TaskId is required; the rest of the picture data may be left out.
        /// </summary>
        [Required]
        public string TaskId { get; set; }
        public string PictureTypeId { get; set; }
        public int? PictureParentId { get; set; }
        public string PictureDesc { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public int? Sequence { get; set; }
        public string DamageLevelCode { get; set; }
        public string PictureName { get; set; }
        public string PictureToken { get; set; }
        /// <summary>
        /// Named PictureDateTaken here but PictureTakenDate in TaskPicture and APITaskPicture, so
        /// the values cannot be copied across by name.
        /// </summary>
        public string PictureDateTaken { get; set; }
    }

    public class APIUploadImageResponse
    {
        public long PictureId { get; set; }
    }

    public class APIUpdateIsUploadPicture
    {
        [Required]
        public string TaskId { get; set; }
        /// <summary>
        /// Not nullable and not required, so a request that leaves it out reads as false.
        /// </summary>
        public bool IsUploadPicture { get; set; }
    }

    /// <summary>
    /// Only AccId is required; TaskTypeId and Status may be null.
    /// </summary>
    public class APITaskSearch
    {
        [Required]
        public string AccId { get; set; }
        public string TaskTypeId { get; set; }
        public string Status { get; set; }
    }

    public class APITasksResponse
    {
        public List<APITaskDetail> Tasks { get; set; }
    }

    public class APIScanTaskQRCodeRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string QRCode { get; set; }
    }

    public class APITaskK4KRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string CarId { get; set; }
    }

    public class APITaskK4KResponse
    {
        public string TokenId { get; set; }
    }

    public class APITaskK4KMatchingRequest
    {
        /// <summary>
        /// Both tokens are required: the caller's own and the one it is matched with.
        /// </summary>
        [Required]
        public string TokenId { get; set; }
        [Required]
        public string MatchTokenId { get; set; }
    }

    public class APIK4KMatchingLatestRequest
    {
        [Required]
        public string AccId { get; set; }
    }

    /// <summary>A K4K request: one side's token, its state and the token it is matched with.</summary>
    public class APITaskK4KMatchingResponse
    {
        public string TokenId { get; set; }
        public string AccId { get; set; }
        public string CarId { get; set; }
        public string Status { get; set; }
        public bool IsAccept { get; set; }
        public string MatchTokenId { get; set; }
        public string TaskId { get; set; }
        public string CreateDate { get; set; }
    }

    public class APIValidatePolicyRequest
    {
        [Required]
        public string CarId { get; set; }
        [Required]
        public string PolicyNo { get; set; }
        [Required]
        public string InsurerId { get; set; }
    }

    public class APITaskUpdateK4KAcceptRequest
    {
        [Required]
        public string TokenId { get; set; }
    }

    public class APIClearActionTokenRequest
    {
        [Required]
        public string TokenId { get; set; }
    }

    public class APICancelTokenRequest
    {
        [Required]
        public string TokenId { get; set; }
    }

    public class APIUpdateK4KAcceptResponse
    {
        /// <summary>
        /// The same three values as TokenId, Status and TaskId in APITaskK4KMatchingResponse,
        /// without its other fields.
        /// </summary>
        public string TokenId { get; set; }
        public string Status { get; set; }
        public string TaskId { get; set; }
    }
}
