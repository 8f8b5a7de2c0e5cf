/*
 * Holds the shared task store used by the bike and K4K logic. It creates tasks with status NEW,
 * updates inspection fields, status, upload flag and pictures, and reads tasks with master names
 * and pictures. Readers pass a WHERE fragment on alias t with @p0-based placeholders plus matching
 * arguments to FindTasks. GetTaskDetail narrows that to the first row or a 404. The ClaimDi,
 * Quavemex and SharePoint variants of add and update differ only in the channel string they store.
 */
using ClaimDi.DataAccess.Entity;
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ClaimDi.Business.Master
{
    public class TaskConsumerLogic : BaseLogic
    {
        /// <summary>
        /// Inspection updates and detail reads also filter on this code, so they never touch tasks
        /// of other types.
        /// </summary>
        public const string Inspection = "INS";
        public const string StatusNew = "NEW";
        public const string NotFound = "ไม่พบงาน (Task not found.)";

        public TaskConsumerLogic(string language) : base(language)
        {
        }

        /// <summary>The tasks that meet the condition (on "t", the task table), with master names and pictures.</summary>
        public List<T> FindTasks<T>(string condition, params object[] args) where T : APITaskDetail, new()
        {
            // The condition is spliced in as raw SQL. args bind in order as @p0, @p1 and so on, so
            // the condition's placeholders must count from @p0. Newest tasks come first.
            var tasks = Db.Query<T>(string.Format("SELECT t.*, p.{0} AS ProvinceName, c.{0} AS CarTypeName, i.{0} AS InsurerName FROM Task t " +
                "LEFT JOIN Province p ON p.Id = t.ProvinceId LEFT JOIN CarType c ON c.Id = t.CarTypeId LEFT JOIN Insurer i ON i.Id = t.InsurerId " +
                "WHERE {1} ORDER BY t.CreateDate DESC", NameColumn, condition), args);
            // Pictures load with one extra query per task: ten tasks cost eleven queries.
            foreach (var task in tasks)
            {
                task.Pictures = Db.Query<APITaskPicture>("SELECT PictureId, PictureTypeId, PicturePath, PictureTakenDate FROM TaskPicture WHERE TaskId = @p0 ORDER BY PictureId", task.TaskId);
            }
            return tasks;
        }

        public BaseResult<T> GetTaskDetail<T>(string condition, params object[] args) where T : APITaskDetail, new()
        {
            var ret = new BaseResult<T>();
            // Every matching task, with its pictures, is loaded before the first is taken, so
            // conditions should pin one task.
            ret.Result = FindTasks<T>(condition, args).FirstOrDefault();
            return ret.Result == null ? ret.Fail("404", NotFound) : ret;
        }

        public string AddTask(Task task)
        {
            // The id is made here, not by the caller. Status is always NEW and CreateDate is the
            // current time, whatever the passed Task holds.
            string taskId = Db.NewId();
            Db.Execute("INSERT INTO Task (TaskId, TaskTypeId, Status, AccId, Channel, CarRegis, ProvinceId, Brand, Model, CarTypeId, PolicyNo, PolicyHolderName, InsurerId, " +
                "AccidentDate, AccidentDesc, OwnerTokenId, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16)",
                taskId, task.TaskTypeId, StatusNew, task.AccId, task.Channel, task.CarRegis, task.ProvinceId, task.Brand, task.Model, task.CarTypeId, task.PolicyNo,
                task.PolicyHolderName, task.InsurerId, task.AccidentDate, task.AccidentDesc, task.OwnerTokenId, DateTime.Now);
            return taskId;
        }

        public Task GetTaskById(string taskId)
        {
            return Db.First<Task>("SELECT * FROM Task WHERE TaskId = @p0", taskId);
        }

        public BaseResult<APIAddTaskInspectionResponse> AddTaskInspection(APIAddTaskInspectionRequest request)
        {
            return AddInspection(request, "ClaimDi");
        }

        public BaseResult<APIAddTaskInspectionResponse> AddTaskInspectionQuavemex(APIAddTaskInspectionQuavemexRequest request)
        {
            return AddInspection(request, "Quavemex");
        }

        public BaseResult<APIAddTaskInspectionResponse> AddTaskInspectionSharePoint(APIAddTaskInspectionSharePointRequest request)
        {
            return AddInspection(request, "SharePoint");
        }

        private BaseResult<APIAddTaskInspectionResponse> AddInspection(APIAddTaskInspectionRequest request, string channel)
        {
            var ret = new BaseResult<APIAddTaskInspectionResponse>();
            if (IsInvalid(ret, request))
                return ret;
            // Inspection tasks set no accident date, description, holder name or owner token, so
            // those columns get the Task defaults.
            string taskId = AddTask(new Task
            {
                TaskTypeId = Inspection, AccId = request.AccId, Channel = channel, CarRegis = request.CarRegis, ProvinceId = request.ProvinceId,
                Brand = request.Brand, Model = request.Model, CarTypeId = request.CarTypeId, PolicyNo = request.PolicyNo, InsurerId = request.InsurerId,
            });
            ret.Result = new APIAddTaskInspectionResponse { TaskId = taskId };
            return ret;
        }

        public BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspection(APIUpdateTaskInspectionRequest request)
        {
            return UpdateInspection(request, "ClaimDi");
        }

        public BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspectionQuavemex(APIUpdateTaskInspectionQuavemexRequest request)
        {
            return UpdateInspection(request, "Quavemex");
        }

        public BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspectionSharePoint(APIUpdateTaskInspectionSharePointRequest request)
        {
            return UpdateInspection(request, "SharePoint");
        }

        private BaseResult<APIAddTaskInspectionResponse> UpdateInspection(APIUpdateTaskInspectionRequest request, string channel)
        {
            var ret = new BaseResult<APIAddTaskInspectionResponse>();
            if (IsInvalid(ret, request))
                return ret;
            // Arguments fill @p0 to @p10 in order: TaskId, AccId, the type code, channel, then the
            // vehicle fields. Because the WHERE also needs the account and the inspection type,
            // another account's task or a task of another type changes no row and gives 404. The
            // stored channel is replaced by the caller's.
            int rows = Db.Execute("UPDATE Task SET Channel = @p3, CarRegis = @p4, ProvinceId = @p5, Brand = @p6, Model = @p7, CarTypeId = @p8, PolicyNo = @p9, InsurerId = @p10 " +
                "WHERE TaskId = @p0 AND AccId = @p1 AND TaskTypeId = @p2", request.TaskId, request.AccId, Inspection, channel, request.CarRegis, request.ProvinceId,
                request.Brand, request.Model, request.CarTypeId, request.PolicyNo, request.InsurerId);
            if (rows == 0)
                return ret.Fail("404", NotFound);
            ret.Result = new APIAddTaskInspectionResponse { TaskId = request.TaskId };
            return ret;
        }

        public BaseResult<APITaskInspectionDetailResponse> GetTaskInspectionDetail(string accId, string taskId)
        {
            return GetTaskDetail<APITaskInspectionDetailResponse>("t.AccId = @p0 AND t.TaskId = @p1 AND t.TaskTypeId = @p2", accId, taskId, Inspection);
        }

        public BaseResult<bool?> UpdateStatusWaitApprove(APIUpdateStatusWaitApproveRequest request, HttpContext context)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            // Sets WAIT_APPROVE whatever the task's current status, as long as task and account
            // match.
            return Done(ret, Db.Execute("UPDATE Task SET Status = 'WAIT_APPROVE' WHERE TaskId = @p0 AND AccId = @p1", request.TaskId, request.AccId), "404", NotFound);
        }

        public TaskPicture GetTaskPicture(string taskId, string pictureTypeId)
        {
            // If several pictures share a type, only one row is returned.
            return Db.First<TaskPicture>("SELECT * FROM TaskPicture WHERE TaskId = @p0 AND PictureTypeId = @p1", taskId, pictureTypeId);
        }

        /// <summary>Saves a picture row of a task: a new one, or the one of its PictureId; the result is its id.</summary>
        public BaseResult<long> SaveTaskPicture(TaskPicture picture)
        {
            var ret = new BaseResult<long>();
            // The task is looked up by id alone, without the account, before anything is written.
            if (GetTaskById(picture.TaskId) == null)
                return ret.Fail("404", NotFound);
            // A PictureId above zero means update that row; zero or less means insert. Both
            // statements bind the same list, and @p12 (PictureId) is used only by the update.
            // RETURNING PictureId makes the id the result in both cases.
            string sql = picture.PictureId > 0
                ? "UPDATE TaskPicture SET TaskId = @p0, PictureTypeId = @p1, PictureParentId = @p2, PictureDesc = @p3, PicturePath = @p4, Sequence = @p5, Latitude = @p6, " +
                  "Longitude = @p7, DamageLevelCode = @p8, PictureName = @p9, PictureToken = @p10, PictureTakenDate = @p11 WHERE PictureId = @p12 RETURNING PictureId"
                : "INSERT INTO TaskPicture (TaskId, PictureTypeId, PictureParentId, PictureDesc, PicturePath, Sequence, Latitude, Longitude, DamageLevelCode, PictureName, " +
                  "PictureToken, PictureTakenDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11) RETURNING PictureId";
            ret.Result = Convert.ToInt64(Db.Scalar(sql, picture.TaskId, picture.PictureTypeId, picture.PictureParentId, picture.PictureDesc, picture.PicturePath, picture.Sequence,
                picture.Latitude, picture.Longitude, picture.DamageLevelCode, picture.PictureName, picture.PictureToken, picture.PictureTakenDate, picture.PictureId));
            return ret;
        }

        public BaseResult<bool?> UpdateIsUploadPicture(APIUpdateIsUploadPicture request)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            return Done(ret, Db.Execute("UPDATE Task SET IsUploadPicture = @p1 WHERE TaskId = @p0", request.TaskId, request.IsUploadPicture), "404", NotFound);
        }

        public BaseResult<APITasksResponse> GetTasks(APITaskSearch request, string channel)
        {
            var ret = new BaseResult<APITasksResponse>();
            if (IsInvalid(ret, request))
                return ret;
            // Each null filter switches its test off. For example, TaskTypeId "INS" with a null
            // Status and channel returns every inspection task of the account, in any status and
            // from any channel.
            ret.Result = new APITasksResponse
            {
                Tasks = FindTasks<APITaskDetail>("t.AccId = @p0 AND (@p1 IS NULL OR t.TaskTypeId = @p1) AND (@p2 IS NULL OR t.Status = @p2) AND (@p3 IS NULL OR t.Channel = @p3)",
                    request.AccId, request.TaskTypeId, request.Status, channel)
            };
            return ret;
        }
    }
}
