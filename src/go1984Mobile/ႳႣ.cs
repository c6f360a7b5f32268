namespace Ⴗ
{
    // Named only inside typeof(...) by a hidden string's call.
    internal static class ႳႣ
    {
    }
}
