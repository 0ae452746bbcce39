// Stand-in for Unity.Jobs (Unity job system): jobs run synchronously, at once, on the calling thread when they are
// scheduled or run; the returned JobHandle is already complete. Fields marked [DeallocateOnJobCompletion] are
// disposed after the run.
using System;
using System.Linq;
using System.Reflection;
using Unity.Collections;

namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    public struct JobHandle
    {
        public bool IsCompleted => true;

        public void Complete()
        {
        }

        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1) => default;

    }

    public static class IJobExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob
        {
            jobData.Run();
            return default;
        }

        public static void Run<T>(this T jobData) where T : struct, IJob
        {
            jobData.Execute();
            JobFields<T>.Deallocate(jobData);
        }
    }

    public static class IJobParallelForExtensions
    {
        /// <summary>
        /// This stub ignores innerloopBatchCount and dependsOn, while Unity waits for the
        /// dependency and then splits the range into batches of that size across worker threads.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default)
            where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++)
                jobData.Execute(i);
            JobFields<T>.Deallocate(jobData);
            return default;
        }
    }

    internal static class JobFields<T>
    {
        private static readonly FieldInfo[] s_Deallocated = typeof(T)
            .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.IsDefined(typeof(DeallocateOnJobCompletionAttribute)) && typeof(IDisposable).IsAssignableFrom(f.FieldType))
            .ToArray();

        public static void Deallocate(T jobData)
        {
            foreach (var field in s_Deallocated)
                ((IDisposable)field.GetValue(jobData)).Dispose();
        }
    }
}
