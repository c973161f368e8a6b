/*
 * Builds an impact from a type and a Settings list. Duration and Count set the timing, and every
 * other setting is copied into the delta that the impact applies.
 */
namespace CyreLor
{
    public static class ImpactFactory
    {
        public static IImpact CreateImpact(ImpactType type, Settings settings)
        {
            Settings delta = new Settings();
            // Defaults for when the settings lack Duration or Count: 1 second and 3 repeats.
            float timer = 1f;
            int count = 3;

            if (settings != null)
            {
                for (int i = 0; i < settings.Items.Count; i++)
                {
                    Setting setting = settings.Items[i];
                    switch (setting.Name)
                    {
                        case SettingName.Duration:
                            timer = setting.Value.current;
                            break;

                        case SettingName.Count:
                            // Truncated toward zero: a Count of 2.9 gives 2 repeats.
                            count = (int) setting.Value.current;
                            break;

                        default:
                            // Cloned so that changes the impact makes to its delta leave the
                            // source settings untouched. Duration and Count never reach the delta.
                            delta[setting.Name] = setting.Value.Clone();
                            break;
                    }
                }
            }

            switch (type)
            {
                case ImpactType.Permanent:
                    return new PermanentChanger(delta);

                case ImpactType.Periodic:
                    return new PeriodicChanger(delta, timer, count);

                case ImpactType.Timer:
                    return new TimerChanger(delta, timer);

                default:
                    // Types other than these three give no impact.
                    return null;
            }
        }
    }
}
