// Stand-in for the CAD host's drag sequence: it samples the input and updates what it drags.
namespace Autodesk.AutoCAD.EditorInput
{
    public abstract class Jig
    {
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);
    }
}
