// Fills a report: Example description.json report.xml
class Program
{
    static void Main(string[] args)
    {
        System.Console.WriteLine(new WordChartHelper.WordChartHelper().ChartCreate(args[0], args[1]));
    }
}
