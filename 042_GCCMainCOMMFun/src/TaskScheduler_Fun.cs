/*
 * Registers or deletes a Windows scheduled task that starts a program at the current user's logon
 * with the highest rights, using the task's description as its name. Errors are only logged, so
 * callers cannot tell whether the change took effect.
 */
using System;
using Microsoft.Win32.TaskScheduler;

namespace GCC_Main_COMM_Fun
{
    public class Task_Args_Class
    {
        /// <summary>
        /// Serves both as the description and as the task's name in the root folder, which is the
        /// name Remove_Task expects.
        /// </summary>
        public string Task_Description = "";
        public string Program_Path = "";
        public string Args = "";
    }

    /// <summary>
    /// Scheduled tasks named by their description that start a program at the user's logon
    /// with the highest rights (Windows Task Scheduler).
    /// </summary>
    public static class TaskScheduler_Fun
    {
        public static void Set_To_Task(Task_Args_Class Task_Args)
        {
            try
            {
                using (TaskService mTaskService = new TaskService())
                {
                    TaskDefinition mTask = mTaskService.NewTask();
                    mTask.RegistrationInfo.Description = Task_Args.Task_Description;
                    mTask.Principal.RunLevel = TaskRunLevel.Highest;
                    mTask.Settings.DisallowStartIfOnBatteries = false;
                    mTask.Settings.StopIfGoingOnBatteries = false;
                    // A zero limit removes the run-time cap so the program is not stopped later,
                    // and the two battery settings let it start and keep running on battery power.
                    mTask.Settings.ExecutionTimeLimit = TimeSpan.Zero;
                    mTask.Triggers.Add(new LogonTrigger { UserId = Environment.UserDomainName + "\\" + Environment.UserName });
                    // An empty Args becomes null, so the action carries no arguments.
                    mTask.Actions.Add(new ExecAction(Task_Args.Program_Path, Task_Args.Args.Length == 0 ? null : Task_Args.Args, null));
                    mTaskService.RootFolder.RegisterTaskDefinition(Task_Args.Task_Description, mTask);
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_To_Task", ex.Message);
            }
        }

        public static void Remove_Task(string Task_Description)
        {
            try
            {
                using (TaskService mTaskService = new TaskService())
                    mTaskService.RootFolder.DeleteTask(Task_Description, false);
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Remove_Task", ex.Message);
            }
        }
    }
}
