/*
 * Request and response shapes for the car endpoints and for ILertU reports; the classes hold data
 * only.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ClaimDi.DataAccess.Object.API
{
    public class APICarInfoRequest
    {
        public string CarId { get; set; }
        /// <summary>
        /// [Required] on a string rejects null, empty and whitespace-only values once the request
        /// is validated with data annotations; CarId carries no such mark.
        /// </summary>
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
        public string PolicyEndDate { get; set; }
    }

    /// <summary>
    /// The response repeats every request field and adds a name for each of ProvinceId, CarTypeId
    /// and InsurerId.
    /// </summary>
    public class APICarInfoResponse : APICarInfoRequest
    {
        public string ProvinceName { get; set; }
        public string CarTypeName { get; set; }
        public string InsurerName { get; set; }
    }

    public class APICarsResponse
    {
        /// <summary>
        /// Cars holds the full response shape for each car, names included.
        /// </summary>
        public List<APICarInfoResponse> Cars { get; set; }
    }

    public class APIDeleteCarRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string CarId { get; set; }
    }

    public class APIAccountProfileIdAndCarIdRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string CarId { get; set; }
    }

    public class APIAccountProfileIdAndCarIdResponse
    {
        public bool IsValid { get; set; }
        public APICarInfoResponse Car { get; set; }
    }

    public class ILertURequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string Place { get; set; }
        public string Description { get; set; }
    }

    public class ILertUResponse
    {
        public long LogId { get; set; }
        public string CaseNo { get; set; }
    }
}
