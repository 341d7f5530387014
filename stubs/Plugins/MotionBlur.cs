// Stand-in for Unity Standard Assets' MotionBlur image effect (keeps its settings; nothing is drawn).
public class MotionBlur : ImageEffectBase
{
	public float blurAmount = 0.8f;
}
