public static class RandomUtil
{
    /// <summary>
    /// Shuffles the array in place (Fisher-Yates) and returns it.
    /// </summary>
    public static int[] RandomizeArray(int[] array, System.Random rng)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = rng.Next(i + 1);
            int tmp = array[i];
            array[i] = array[j];
            array[j] = tmp;
        }
        return array;
    }
}
