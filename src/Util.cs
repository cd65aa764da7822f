public static class Util
{
    /// <summary>
    /// Shuffles arr in place from index start on; entries before start stay.
    /// </summary>
    public static void DisorderArray<T>(T[] arr, int start)
    {
        for (int i = arr.Length - 1; i > start; --i)
        {
            int j = UnityEngine.Random.Range(start, i + 1);
            T tmp = arr[i];
            arr[i] = arr[j];
            arr[j] = tmp;
        }
    }
}
