namespace CyreLor
{
    public interface IAimingSystem
    {
    }
}
