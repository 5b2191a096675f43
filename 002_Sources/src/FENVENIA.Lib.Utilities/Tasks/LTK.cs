namespace A
{
    public class LTK : KTK
    {
        public LTK() { }
    }
}
