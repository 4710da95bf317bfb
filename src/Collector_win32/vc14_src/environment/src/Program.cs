namespace fenmeDex
{
    class Program
    {
        /// <summary>
        /// args[0] = xml 파일 경로, 반환값 = Execute 결과 (0 성공, 1 실패)
        /// </summary>
        static int Main(string[] args)
        {
            // With no argument this throws before Execute, returning neither 0 nor 1.
            return EnvironmentCollector.Execute(args[0]);
        }
    }
}
