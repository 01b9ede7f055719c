// Stand-in for the fastJSON library: an empty namespace (Flurry.cs imports it and calls nothing in it).
namespace fastJSON { }
