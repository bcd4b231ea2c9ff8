// Stand-in for TextMesh Pro's TextMeshPro (text in world space).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
