/*
 * Creates, updates and reads cargo tasks, each one stamped or filtered with the Cargo type id.
 * Each public method that takes a request returns its result unchanged when IsInvalid reports the
 * request as invalid. AddTaskCargo maps the request onto a Task and stores it through AddTask,
 * returning the new id. UpdateTaskCargo runs one parameterised UPDATE. GetTaskCargoDetail passes a
 * three-column filter to GetTaskDetail.
 */
using ClaimDi.Business.Master;
using ClaimDi.DataAccess.Entity;
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;

namespace ClaimDi.Business
{
    public class TaskCargoConsumerLogic : TaskConsumerLogic
    {
        public const string Cargo = "NA";

        public TaskCargoConsumerLogic(string language) : base(language)
        {
        }

        public BaseResult<APIAddTaskNaResponse> AddTaskCargo(APIAddTaskCargoInsurerRequest request)
        {
            var ret = new BaseResult<APIAddTaskNaResponse>();
            if (IsInvalid(ret, request))
                return ret;
            string taskId = AddTask(new Task
            {
                TaskTypeId = Cargo, AccId = request.AccId, AccidentDate = request.AccidentDate, AccidentDesc = request.AccidentDesc,
                PolicyNo = request.PolicyNo, PolicyHolderName = request.PolicyHolderName, InsurerId = request.InsurerId,
            });
            ret.Result = new APIAddTaskNaResponse { TaskId = taskId };
            return ret;
        }

        public BaseResult<APIAddTaskNaResponse> UpdateTaskCargo(APIUpdateTaskCargoInsurerRequest request)
        {
            var ret = new BaseResult<APIAddTaskNaResponse>();
            if (IsInvalid(ret, request))
                return ret;
            // The match is on task id, account and type together, so a task id owned by another
            // account or of another type updates nothing; all five data columns are overwritten
            // from the request.
            int rows = Db.Execute("UPDATE Task SET AccidentDate = @p3, AccidentDesc = @p4, PolicyNo = @p5, PolicyHolderName = @p6, InsurerId = @p7 " +
                "WHERE TaskId = @p0 AND AccId = @p1 AND TaskTypeId = @p2", request.TaskId, request.AccId, Cargo, request.AccidentDate, request.AccidentDesc,
                request.PolicyNo, request.PolicyHolderName, request.InsurerId);
            // Zero rows covers all three misses (unknown id, other account, other type), and each
            // gives the same 404.
            if (rows == 0)
                return ret.Fail("404", NotFound);
            ret.Result = new APIAddTaskNaResponse { TaskId = request.TaskId };
            return ret;
        }

        public BaseResult<APITaskCargoDetailResponse> GetTaskCargoDetail(string accId, string taskId)
        {
            return GetTaskDetail<APITaskCargoDetailResponse>("t.AccId = @p0 AND t.TaskId = @p1 AND t.TaskTypeId = @p2", accId, taskId, Cargo);
        }
    }
}
