/*
 * Handles task calls from consumer apps, chiefly receiving task photos. UploadImage reads form
 * fields and the first posted file from the current ASP.NET request, validates them, stores the
 * image in a folder chosen by the task's type, and records it through TaskConsumerLogic. The other
 * two operations pass requests to TaskConsumerLogic unchanged. All three check the inherited
 * _authenStatus flag and turn exceptions into a system-error result. Only GetTasks uses the
 * _language set up by the constructor's GetLanguageCode call.
 */
using ClaimDi.DataAccess.Object.API;
using ClaimDi.Business.Master;
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;
using Anywhere2Go.Library;
using System.IO;
using ClaimDi.DataAccess.Entity;

namespace Claimdi.WCF.Consumer
{
    /// <summary>
    /// ASP.NET compatibility is required because UploadImage reads HttpContext.Current, which would
    /// otherwise not be available inside a WCF operation.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class TaskInfo : Authorization, ITaskInfo
    {
        #region Constructor
        public TaskInfo()
        {
            GetLanguageCode();
        }
        #endregion

        #region ClaimDi

        /// <summary>
        /// อัพโหลดรูปจาก Motor Cycle Inspection โดย POST method
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public BaseResult<APIUploadImageResponse> UploadImage(Stream data)
        {
            // Validation failures return 405 or 406 before anything is uploaded. Storage failure
            // returns the status from SaveTaskPicture, and success returns the new picture id.
            BaseResult<APIUploadImageResponse> ret = new BaseResult<APIUploadImageResponse>();

            try
            {
                if (_authenStatus)
                {
                    APIPolicyUploadImage request = new APIPolicyUploadImage();
                    // All fields and the file are read from the current HTTP request's form data,
                    // not from the data stream parameter.
                    HttpContext context = HttpContext.Current;
                    //Form-data fields  
                    request.TaskId = context.Request["task_id"];
                    request.PictureTypeId = context.Request["picture_type_id"];
                    
                    if (context.Request["picture_parent_id"] != null)
                    {
                        // A non-numeric picture_parent_id makes Convert.ToInt32 throw, which ends
                        // in the SystemError result instead of a 405. The same holds for sequence
                        // below.
                        request.PictureParentId = Convert.ToInt32(context.Request["picture_parent_id"]);
                    }
                    request.PictureDesc = context.Request["picture_desc"];
                    request.Latitude = context.Request["latitude"];
                    request.Longitude = context.Request["longitude"];
                    if (context.Request["sequence"] != null)
                    {
                        request.Sequence = Convert.ToInt32(context.Request["sequence"]);
                    }
                    request.DamageLevelCode = context.Request["damage_level_code"];
                    request.PictureName = context.Request["picture_name"];
                    request.PictureToken = context.Request["picture_token"];
                    request.PictureDateTaken = context.Request["picture_date_taken"];
                   
                    HttpPostedFile file = null;
                    if (context.Request.Files.Count > 0)
                    {
                        // Only the first posted file is used. Any other files in the request are
                        // ignored.
                        file = context.Request.Files[0];
                    }

                    // Validate Entity
                    var entity = Anywhere2Go.Library.DataAnnotation.ValidateEntity<APIPolicyUploadImage>(request);
                    // The checks run in order: annotation errors on the request fields (405), then
                    // a missing file (405), then a content type other than exactly "image/jpeg"
                    // (406).
                    if (entity.HasError)
                    {
                        ret.StatusCode = "405";
                        ret.Message = entity.HasErrorMessage;
                    }
                    else if (file == null)
                    {
                        ret.StatusCode = "405";
                        ret.Message = "The image field is required.";
                    }
                    else if (file.ContentType != "image/jpeg")
                    {
                        ret.StatusCode = "406";
                        ret.Message = "The MimeType image file invalid";
                    }
                    else
                    {
                        // A missing picture_date_taken falls back to the server's current time. A
                        // value that ConvertStringToDateTime cannot turn into a date makes .Value
                        // throw, which ends in a system-error result.
                        DateTime? datetaken = !string.IsNullOrEmpty(request.PictureDateTaken) ? Anywhere2Go.Library.DateExtension.ConvertStringToDateTime(request.PictureDateTaken, "yyyy-MM-dd HH:mm:ss").Value : DateTime.Now;
                        var watermarkImage = System.Web.Hosting.HostingEnvironment.MapPath("~/Watermark/watermark_default_v2.png");
                        ImageAddWaterMark img = new ImageAddWaterMark(watermarkImage, datetaken, "1");
                        Stream imageStream = file.InputStream;

                        // The defaults apply to any task type other than K4K and NA, and also when
                        // the task id matches no task.
                        string type = ClaimDi.DataAccess.Configurator.ImageProfile;
                        string dir = "ImageInspection/";

                        var logic = new TaskConsumerLogic("th");
                        var rsTask = logic.GetTaskById(request.TaskId);
                        if (rsTask != null)
                        {
                            if (rsTask.TaskTypeId == "K4K")
                            {
                                type = ClaimDi.DataAccess.Configurator.ImageK4K;
                                dir = "ImageK4K/";
                            }
                            else if (rsTask.TaskTypeId == "NA")
                            {
                                type = ClaimDi.DataAccess.Configurator.ImageClaim;
                                dir = "ImageClaim/";
                            }
                        }

                        // PT05 pictures are uploaded as the raw posted bytes without a watermark.
                        // Every other type is decoded to an image and uploaded with the watermark
                        // applied.
                        string PictureDrivingLicenseCode = "PT05";
                        string filename = "";
                        //Upload Picture file.
                        if (request.PictureTypeId == PictureDrivingLicenseCode)
                        {
                            byte[] bytes = Anywhere2Go.Library.Image.ImageTransformer.RealStreamToBytes(imageStream);
                            // The upload happens before the database save so that the returned
                            // filename can be stored as PicturePath.
                            filename = Anywhere2Go.Library.Upload.UploadImage.Upload(bytes, request.TaskId, request.PictureTypeId, type, dir);
                        }
                        else
                        {   
                            img.FileImage = Anywhere2Go.Library.Image.ImageTransformer.StreamToImage(imageStream, true);
                            filename = Anywhere2Go.Library.Upload.UploadImage.Upload(img.BytesWatermark, request.TaskId, request.PictureTypeId, type, dir); 
                        }
                        

                        //Save Task Image DB.
                        long pictureid = 0;
                        // For PT05, an existing picture of this task and type supplies its
                        // PictureId to SaveTaskPicture. Every other type, and a first PT05 upload,
                        // passes 0.
                        if (request.PictureTypeId == PictureDrivingLicenseCode)
                        {
                            TaskPicture taskPic = logic.GetTaskPicture(request.TaskId, request.PictureTypeId);
                            if (taskPic != null)
                            {
                                pictureid = taskPic.PictureId;
                            }
                        }

                        TaskPicture taskPicture = new TaskPicture
                        {
                            Latitude = request.Latitude,
                            Longitude = request.Longitude,
                            TaskId = request.TaskId,   
                            PictureTypeId = request.PictureTypeId, 
                            PictureParentId = request.PictureParentId,
                            PictureDesc = request.PictureDesc,
                            PicturePath = filename,                            
                            Sequence = request.Sequence,
                            PictureId = pictureid,
                            DamageLevelCode = request.DamageLevelCode,
                            PictureName = request.PictureName,
                            PictureToken = request.PictureToken,
                            PictureTakenDate = datetaken
                        };

                        var rsUp = logic.SaveTaskPicture(taskPicture);
                        // A Result of zero or less is treated as failure, and the logic's status,
                        // message and system error text are copied to the response.
                        if (rsUp.Result <= 0)
                        {
                            ret.Result = null;
                            ret.StatusCode = rsUp.StatusCode;
                            ret.Message = rsUp.Message;
                            ret.SystemErrorMessage = rsUp.SystemErrorMessage;
                        }
                        else
                        {
                            // On success the caller receives only the picture id that
                            // SaveTaskPicture returned.
                            ret.Result = new APIUploadImageResponse()
                            {
                                PictureId = rsUp.Result
                            };
                        }
                    }
                }
                else
                {
                    ret.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                ret.SystemError(ex);
            }

            return ret;
        }

        public BaseResult<bool?> UpdateIsUploadPicture(APIUpdateIsUploadPicture request)
        {
            BaseResult<bool?> ret = new BaseResult<bool?>();

            try
            {
                if (_authenStatus)
                {
                    // The logic is built with a fixed "th" language, and its result replaces ret
                    // entirely.
                    var logic = new ClaimDi.Business.Master.TaskConsumerLogic("th");
                    ret = logic.UpdateIsUploadPicture(request);
                }
                else
                {
                    ret.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                ret.SystemError(ex);
            }

            return ret;
        }

        public BaseResult<APITasksResponse> GetTasks(APITaskSearch request)
        {
            BaseResult<APITasksResponse> ret = new BaseResult<APITasksResponse>();

            try
            {
                if (_authenStatus)
                {
                    // GetTasks is the only operation in this class that passes the language set by
                    // GetLanguageCode, and it passes null as the second argument.
                    var logic = new ClaimDi.Business.Master.TaskConsumerLogic(_language);
                    ret = logic.GetTasks(request, null);                                       
                }
                else
                {
                    ret.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                ret.SystemError(ex);
            }

            return ret;
        }

        #endregion ClaimDi
    }
}
