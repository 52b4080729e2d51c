using System;
using Core.DAL.EFTModel;

namespace Core.DAL.Repo
{
    public class SchedulerRepo
    {
        /// <summary>
        /// Schedules a task for the service that runs them. A failure is thrown, since the caller
        /// has no repository to read it from.
        /// </summary>
        public static void InsertTask(string taskType, string param, string value, string reference)
        {
            using (var db = new EFT_NewEntities())
            {
                db.ScheduledTasks.Add(new ScheduledTask { TaskType = taskType, Param = param, Value = value, Reference = reference, CreationTime = DateTime.Now });
                db.SaveChanges();
            }
        }
    }
}
