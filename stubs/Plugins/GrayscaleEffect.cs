// Stand-in for Unity Standard Assets' GrayscaleEffect image effect (nothing is drawn; only enabled is used).
public class GrayscaleEffect : ImageEffectBase
{
}
