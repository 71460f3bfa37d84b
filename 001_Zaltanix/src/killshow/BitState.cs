using UniRx;

namespace zaltanix.killshow
{
    /// <summary>
    /// A set of on/off flags kept as the bits of one integer; active publishes the whole set on
    /// every change, so a view can react to any flag.
    /// </summary>
    public class BitState
    {
        public ReactiveProperty<int> active { get; private set; }

        public int count { get; private set; }

        public BitState(int count)
        {
            this.count = count;
            active = new ReactiveProperty<int>(0);
        }

        public bool GetActiveDirect(int bit)
        {
            return (active.Value & (1 << bit)) != 0;
        }

        public void SetActiveDirect(int bit, bool on)
        {
            active.Value = on ? active.Value | (1 << bit) : active.Value & ~(1 << bit);
        }

        public void ToggleActiveDirect(int bit)
        {
            active.Value ^= 1 << bit;
        }

        public void Clear()
        {
            active.Value = 0;
        }
    }
}
